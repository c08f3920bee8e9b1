/*
 * Builds a new, unopened SqlConnection to SQL Server from the connection values currently stored
 * in ParametriTMP, so those values must be set before this is called.
 */
using System;
using System.Data.SqlClient;

namespace LoyaltyCard.Klase
{
    public class Konekcije
    {
        public static SqlConnection getSqlServer_Konektor()
        {
            try
            {
                String IpAdresa = ParametriTMP.get_IpAdresa();
                String Port = ParametriTMP.get_Port();
                String Baza = ParametriTMP.get_Baza();
                String UserName = ParametriTMP.get_UserName();
                String Password = ParametriTMP.get_Password();
                // Data Source uses the host,port form, the values are joined as they are, and the
                // caller opens the connection.
                SqlConnection Konektor = new SqlConnection("Data Source=" + IpAdresa + "," + Port + "; Initial Catalog =" + Baza + "; User ID = " + UserName + "; Password = " + Password);
                return Konektor;

            }

            catch (Exception)
            {
                // Rethrows the exception unchanged, so the original stack trace is kept.
                throw;
            }
        }
    }
}
