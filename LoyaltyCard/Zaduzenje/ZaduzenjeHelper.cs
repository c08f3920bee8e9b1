/*
 * Reads lists from SQL Server through stored procedures: one call returns the selectable units as
 * code and name pairs, the other returns the items for one unit code by serial number and article
 * name. Each method opens its own connection, fills a DataTable and copies each row into a model.
 * The connection is disposed when the method leaves its try block. Neither method awaits anything,
 * so both finish their work before returning their task.
 */
using LoyaltyCard.Model;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using LoyaltyCard.Klase;
using System.Data;
using System.Data.SqlClient;

namespace LoyaltyCard.Zaduzenje
{
    public class ZaduzenjeHelper
    {
        public static async Task<List<IzborneJediniceModel>> GetIzborneJedinice()
        {
            try
            {
                using SqlConnection cn = Konekcije.getSqlServer_Konektor();
                // The connection is opened only when it is closed, so a connector that is handed
                // back already open is used as it is.
                if (cn.State == ConnectionState.Closed)
                    cn.Open();

                SqlCommand cm = new SqlCommand("sp_AND_GetIj", cn);
                cm.CommandType = CommandType.StoredProcedure;

                DataTable dt = new DataTable();

                SqlDataAdapter sda = new SqlDataAdapter(cm);
                sda.Fill(dt);

                List<IzborneJediniceModel> izbJedinice = new List<IzborneJediniceModel>();

                // Builds one model per returned row, in the procedure's order; a NULL column
                // becomes an empty string through ToString.
                foreach (DataRow dr in dt.Rows)
                {
                    IzborneJediniceModel IzbJed = new IzborneJediniceModel();
                    IzbJed.KodIj = dr["KodIj"].ToString();
                    IzbJed.Naziv = dr["Naziv"].ToString();
                    izbJedinice.Add(IzbJed);
                }
                return izbJedinice;
            }
            catch (Exception)
            {
                // Any exception, including a failed open or a missing column, goes on to the
                // caller, which shows it.
                throw;
            }
        }

        public static async Task<List<ZaduzenjeStavkaModel>> GetStavkeIzborneJedinice(String ij)
        {
            try
            {
                using SqlConnection cn = Konekcije.getSqlServer_Konektor();
                if (cn.State == ConnectionState.Closed)
                    cn.Open();

                SqlCommand cm = new SqlCommand("sp_AND_GetStavkeIj", cn);
                cm.CommandType = CommandType.StoredProcedure;
                cm.Parameters.AddWithValue("@Ij", ij);

                DataTable dt = new DataTable();

                SqlDataAdapter sda = new SqlDataAdapter(cm);
                sda.Fill(dt);

                List<ZaduzenjeStavkaModel> stavke = new List<ZaduzenjeStavkaModel>();

                foreach (DataRow dr in dt.Rows)
                {
                    ZaduzenjeStavkaModel stavka = new ZaduzenjeStavkaModel();
                    stavka.Sn = dr["SN"].ToString();
                    stavka.Materijal = dr["Nazivartikla"].ToString();
                    stavke.Add(stavka);
                }
                return stavke;
            }
            catch (Exception e)
            {
                // Any failure here yields null rather than an exception, so callers must check for
                // null, while a query that finds no rows still returns an empty list.
                return null;
            }
        }
    }
}
