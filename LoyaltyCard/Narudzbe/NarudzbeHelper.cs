/*
 * Reads order data from SQL Server through stored procedures and maps each result row, by column
 * name, onto model objects. Each method opens its own connection, runs one procedure, fills a
 * DataTable and copies its columns into a new list. Any exception ends in a null return instead of
 * a thrown error, so callers must tell null (failure) apart from an empty list (no rows). Neither
 * method awaits anything, so the returned task is already complete.
 */
using System.Threading.Tasks;
using System.Collections.Generic;
using System;
using System.Data.SqlClient;
using System.Data;
using LoyaltyCard.Klase;
using LoyaltyCard.Model;
namespace LoyaltyCard.Narudzbe
{
    public class NarudzbeHelper
    {
        /// <summary>
        /// Builds one active-order model per row returned by sp_AND_GetNarudzbeAktivne.
        /// </summary>
        public static async Task<List<NarudzbeAktivniModel>> GetAktivni()
        {
            try
            {
                using var con = Konekcije.getSqlServer_Konektor();

                // The connection is only opened when closed, and the using declaration disposes it
                // when the method exits.
                if (con.State == ConnectionState.Closed) con.Open();

                SqlCommand cmd = new SqlCommand("sp_AND_GetNarudzbeAktivne", con);
                cmd.CommandType = CommandType.StoredProcedure;



                DataTable dt = new DataTable();
                SqlDataAdapter da = new SqlDataAdapter(cmd);
                da.Fill(dt);
                {
                    List<NarudzbeAktivniModel> NRT_Model = new List<NarudzbeAktivniModel>();
                    foreach (DataRow row in dt.Rows)
                    {
                        NarudzbeAktivniModel aktivne = new NarudzbeAktivniModel();
                        aktivne.Brojdokumenta = row["IDBROJDOKUMENTA"].ToString();
                        aktivne.Organizacija = row["IDORGANIZACIJA"].ToString();
                        aktivne.Nazivorganizacije = row["NAZIVSKLADISTA"].ToString();
                        // The value is converted to a string and then parsed with the current
                        // culture, so a DBNull becomes an empty string and throws.
                        aktivne.Datum = Convert.ToDateTime(row["datum"].ToString());
                        // A conversion failure on any row goes to the catch, so the whole list is
                        // discarded, not just that row.
                        aktivne.Brojstavki = Convert.ToInt32(row["brojstavki"].ToString());
                        aktivne.Korisnik = row["IDKORISNIK"].ToString();


                        NRT_Model.Add(aktivne);
                    }

                    return NRT_Model;

                }
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Returns the item lines of the order document whose number is passed as BrDok.
        /// </summary>
        public static async Task<List<NarudzbeStavkeModel>> GetStavke(string BrDok)
        {
            try
            {
                using var con = Konekcije.getSqlServer_Konektor();

                if (con.State == ConnectionState.Closed) con.Open();

                SqlCommand cmd = new SqlCommand("sp_AND_Get_NarudzeStavke", con);
                cmd.CommandType = CommandType.StoredProcedure;
                 // AddWithValue infers the parameter type from the string, and a null BrDok is
                 // passed on as is.
                 cmd.Parameters.AddWithValue("@BrojDokumenta", BrDok);



                DataTable dt = new DataTable();
                SqlDataAdapter da = new SqlDataAdapter(cmd);
                da.Fill(dt);
                {
                    List<NarudzbeStavkeModel> NST_Model = new List<NarudzbeStavkeModel>();
                    foreach (DataRow row in dt.Rows)
                    {
                        NarudzbeStavkeModel stavke = new NarudzbeStavkeModel();
                        stavke.Rbr = row["IDREDNIBROJ"].ToString();
                        stavke.SifraArtikla = row["IDSIFRAARTIKLA"].ToString();
                        stavke.NazivArtikla = row["NazivArtikla"].ToString();
                        stavke.JMJ = row["JedinicaMjereID"].ToString();
                        // Quantity is kept as text, so DBNull gives an empty string here rather
                        // than an error.
                        stavke.Kolicina = row["kolicina"].ToString();
                        stavke.Barkod = row["PrimarniBarKod"].ToString();

                        NST_Model.Add(stavke);
                    }

                    return NST_Model;

                }
            }
            catch (Exception)
            {
                // Callers receive null for a failed query, and an empty list when the document has
                // no items.
                return null;
            }
        }
    }
}
