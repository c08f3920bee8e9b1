/*
 * A sqlite-net table row holding UserId and Password strings, with Id assigned on insert.
 */
namespace LoyaltyCard.Model
{
    public class tbl_Login
    {
        [SQLite.PrimaryKey, SQLite.AutoIncrement]
        public int Id { get; set; }
        public string UserId { get; set; }
        public string Password { get; set; }

    }
}
