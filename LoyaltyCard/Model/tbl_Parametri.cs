/*
 * A sqlite-net table row holding six strings such as IpAdresa, Port and Baza; Port is text, so any
 * numeric use needs parsing, and Id is assigned on insert.
 */
namespace LoyaltyCard.Model
{
    public class tbl_Parametri
    {
        [SQLite.PrimaryKey, SQLite.AutoIncrement]
        public int Id { get; set; }
        public string SkladisteId { get; set; }
        public string IpAdresa { get; set; }
        public string Port { get; set; }
        public string Baza { get; set; }

        public string UserName { get; set; }
        public string Password { get; set; }

    }
}
