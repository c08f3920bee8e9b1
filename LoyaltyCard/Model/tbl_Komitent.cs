/*
 * A sqlite-net table row whose Id is assigned on insert, holding one KomitentId string.
 */
namespace LoyaltyCard.Model
{
    public class tbl_Komitent
    {
        [SQLite.PrimaryKey, SQLite.AutoIncrement]
        public int Id { get; set; }
        public string KomitentId { get; set; }
    }
}
