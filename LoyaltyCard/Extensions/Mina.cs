using System;
using System.Data;
using System.Data.SqlClient;
using LoyaltyCard.Klase;

namespace LoyaltyCard.Extensions
{
    public static class Mina
    {
        /// <summary>
        /// Sends the device's push token to the server for the member in Settings.KorisnikID.
        /// A failure is ignored: the next refresh or sign-in sends it again.
        /// </summary>
        public static void ObnoviTokenNotifikacija(string token)
        {
            try
            {
                using (SqlConnection conn = Konekcije.getSqlServer_Konektor())
                {
                    conn.Open();
                    SqlCommand command = new SqlCommand("sp_SetTokenNotifikacija", conn);
                    command.CommandType = CommandType.StoredProcedure;
                    command.Parameters.AddWithValue("@KorisnikId", Settings.KorisnikID);
                    command.Parameters.AddWithValue("@Token", token);
                    command.ExecuteNonQuery();
                }
            }
            catch (Exception)
            {
            }
        }
    }
}
