/*
 * A sqlite-net table row storing one IMEI string, with Id assigned on insert.
 */
namespace LoyaltyCard.Model
{
    public class tbl_Registracija
    {
        [SQLite.PrimaryKey, SQLite.AutoIncrement]
        public int Id { get; set; }
        public string IMEI { get; set; }

    }
}
