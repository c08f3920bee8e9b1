/*
 * Reads warehouse receiving data from SQL Server through stored procedures and turns each result
 * row into a model object. Every method follows the same path: take a connection from
 * Konekcije.getSqlServer_Konektor, open it if it is closed, run one stored procedure, fill a
 * DataTable, then copy named columns into one new model per row. The methods share no state, and
 * each disposes its own connection at the end of its using block. Every method except
 * GetUlazneZone catches any exception and returns null instead of a list, so callers must handle
 * null as well as an empty list.
 */
using LoyaltyCard.Klase;
using LoyaltyCard.Model;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Threading.Tasks;

namespace LoyaltyCard.Ulazi
{
    /// <summary>
    /// Holds only static methods, so nothing is kept or cached between calls. None of the async
    /// methods contains an await, so each runs to completion on the calling thread and returns an
    /// already finished task.
    /// </summary>
    public class UlaziHelper
    {
        /// <summary>
        /// Takes no parameters and returns one UlaziModel per row from sp_GetNarudzbeZaUlaze. No
        /// rows give an empty list, while any failure while connecting, executing or reading a
        /// column gives null.
        /// </summary>
        public async static Task<List<UlaziModel>> GetAktivni()

        {
            try
            {
                using (SqlConnection cn = Konekcije.getSqlServer_Konektor())
                {
                    // The connection is opened here before Fill. Fill then leaves it open, and the
                    // using block closes it when the method returns.
                    if (cn.State == ConnectionState.Closed)
                    {
                        cn.Open();

                    }
                    SqlCommand cmd = new SqlCommand("sp_GetNarudzbeZaUlaze", cn);
                    cmd.CommandType = CommandType.StoredProcedure;
                 
                    DataTable dt = new DataTable();
                    SqlDataAdapter da = new SqlDataAdapter(cmd);
                    da.Fill(dt);

                    var query = new List<UlaziModel>();
                    foreach (DataRow dr in dt.Rows)
                    {
                        // Each column lookup by name throws if the procedure does not return that
                        // column. The catch below turns that into a null result for the whole
                        // list. A database NULL becomes an empty string through ToString.
                        var model = new UlaziModel
                        {
                            BrNar = dr["BRNAR"].ToString(),
                            BrDok = dr["BRDOK"].ToString(),
                            SifPart = (dr["SIFPART"].ToString()),
                            NazPart = (dr["NAZPART"].ToString()),
                            TipDok = dr["TIPDOK"].ToString(),
                            BrArt = (dr["BRART"].ToString()),
                        };

                        query.Add(model);
                    }

                    return query;
                     
                }

            }
            catch (Exception ex)
            {

                // The exception is discarded, so a null result carries no reason for the failure.
                return null;
            }
        }
        public async static Task<List<KomitentiModel>> GetDobavljaci()

        {
            try
            {
                using (SqlConnection cn = Konekcije.getSqlServer_Konektor())
                {
                    if (cn.State == ConnectionState.Closed)
                    {
                        cn.Open();

                    }
                    SqlCommand cmd = new SqlCommand("sp_AND_Get_Partneri", cn);
                    cmd.CommandType = CommandType.StoredProcedure;
                    // The fixed value "2" goes to @Tip as a string. AddWithValue infers the SQL
                    // parameter type from the .NET string type.
                    cmd.Parameters.AddWithValue("@Tip", "2");

                    DataTable dt = new DataTable();
                    SqlDataAdapter da = new SqlDataAdapter(cmd);
                    da.Fill(dt);

                    var query = new List<KomitentiModel>();
                    foreach (DataRow dr in dt.Rows)
                    {
                        var model = new KomitentiModel
                        {
                            IdPartner = dr["IdPartner"].ToString(),
                            NazivPartnera = dr["NazivPartnera"].ToString(),
                           
                        };

                        query.Add(model);
                    }

                    return query;

                }

            }
            catch (Exception ex)
            {

                return null;
            }
        }

        /// <summary>
        /// Passes all four arguments straight through to sp_HHT_StavkeUlaza without checking them.
        /// </summary>
        public async static Task<List<UlaziStavkeModel>> GetStavke(string BrDok, string SifArt, int Tip, int Opcija)

        {
            try
            {
                using (SqlConnection cn = Konekcije.getSqlServer_Konektor())
                {
                    if (cn.State == ConnectionState.Closed)
                    {
                        cn.Open();

                    }
                    SqlCommand cmd = new SqlCommand("sp_HHT_StavkeUlaza", cn);
                    cmd.CommandType = CommandType.StoredProcedure;
                    cmd.Parameters.AddWithValue("@BrojDokumenta", BrDok);
                    cmd.Parameters.AddWithValue("@SifraArtikla", SifArt);
                    cmd.Parameters.AddWithValue("@Tip", Tip);
                    cmd.Parameters.AddWithValue("@Opcija", Opcija);

                    DataTable dt = new DataTable();
                    SqlDataAdapter da = new SqlDataAdapter(cmd);
                    da.Fill(dt);

                    var query = new List<UlaziStavkeModel>();
                    foreach (DataRow dr in dt.Rows)
                    {
                        // Column names differ from property names: Rb fills Rbr, ArtikalId fills
                        // SifraArtikla, KolicinaNar fills KolicinaNarucena, ssccid fills SSCC and
                        // PrimarniBarKod fills Barkod. Quantities stay strings, so callers must
                        // parse them.
                        var model = new UlaziStavkeModel
                        {
                            Rbr = dr["Rb"].ToString(),
                            SifraArtikla = dr["ArtikalId"].ToString(),
                            NazivArtikla = dr["NazivArtikla"].ToString(),
                            JMJ = dr["jmj"].ToString(),
                            Kolicina = dr["kolicina"].ToString(),
                            KolicinaNarucena = dr["KolicinaNar"].ToString(),
                            SSCC = dr["ssccid"].ToString(),
                            Barkod = dr["PrimarniBarKod"].ToString(),
                            Napomena = dr["Napomena"].ToString(),
                        };

                        query.Add(model);
                    }

                    return query;

                }

            }
            catch (Exception ex)
            {

                return null;
            }
        }
        /// <summary>
        /// Unlike the other methods, this one has no try/catch. Any connection, execution or column
        /// error is stored in the returned task and rethrown to whoever awaits it, instead of
        /// becoming a null result.
        /// </summary>
        public async static Task<List<ZonaModel>> GetUlazneZone()

        {
          
                using (SqlConnection cn = Konekcije.getSqlServer_Konektor())
                {
                    if (cn.State == ConnectionState.Closed)
                    {
                        cn.Open();

                    }
                    SqlCommand cmd = new SqlCommand("sp_GetZoneOznaka", cn);
                    cmd.CommandType = CommandType.StoredProcedure;
                    // The fixed value "U" is sent as @Oznaka, so the zones returned depend on how
                    // the procedure filters on that marker.
                    cmd.Parameters.AddWithValue("@Oznaka", "U");

                    DataTable dt = new DataTable();
                    SqlDataAdapter da = new SqlDataAdapter(cmd);
                    da.Fill(dt);

                    var query = new List<ZonaModel>();
                    foreach (DataRow dr in dt.Rows)
                    {
                        var model = new ZonaModel
                        {
                            Sif = dr["Sif"].ToString(),
                            Pozicija = dr["Pozicija"].ToString(),
                             
                        };

                        query.Add(model);
                    }

                    return query;
                     
                }

           

        }
        /// <summary>
        /// Returns one UlaziupripremiModel per row from sp_AND_Get_UlaziUPripremi, or null on any
        /// failure.
        /// </summary>
        public async static Task<List<UlaziupripremiModel>> GetDokumentiuPripremi()

        {
            try
            {
                using (SqlConnection cn = Konekcije.getSqlServer_Konektor())
                {
                    if (cn.State == ConnectionState.Closed)
                    {
                        cn.Open();

                    }
                    SqlCommand cmd = new SqlCommand("sp_AND_Get_UlaziUPripremi", cn);
                    cmd.CommandType = CommandType.StoredProcedure;
                    DataTable dt = new DataTable();
                    SqlDataAdapter da = new SqlDataAdapter(cmd);
                    da.Fill(dt);

                    var query = new List<UlaziupripremiModel>();
                    foreach (DataRow dr in dt.Rows)
                    {
                        var model = new UlaziupripremiModel
                        {
                            BrojDokumenta = dr["idulaz"].ToString(),
                            DatumDokumenta = Convert.ToDateTime(dr["datumulaza"].ToString()),
                            SifraDobavljaca = dr["PartnerID"].ToString(),
                            NazivDobavljaca = dr["NazivPartnera"].ToString(),
                            BrojStavki = dr["BrojStavki"].ToString(),
                            Napomena = dr["Napomena"].ToString(),
                            Korisnik = dr["KorisnikID"].ToString(),
                            Status = dr["StatusID"].ToString(),
                            BrojNarudzbeErp = dr["BrojNarudzbe"].ToString(),
                            BrojNarudzbe = dr["IDBROJDOKUMENTA"].ToString(),
                            RampaId = dr["RampaId"].ToString(),
                        };

                        query.Add(model);
                    }

                    return query;
                     
                }

            }
            catch (Exception ex)
            {

                return null;
            }
        }
        /// <summary>
        /// Runs the same procedure with the same four parameters as GetStavke but reads a different
        /// column set (sifart, nazart, kolnar, kolzap, razl). The caller's Tip and Opcija must make
        /// the procedure return these columns; otherwise the first lookup throws and the method
        /// returns null.
        /// </summary>
        public async static Task<List<UlazStavkeRazlikeModel>> GetStavkeRazlike(string BrDok, string SifArt, int Tip, int Opcija)
        { 
            try
            {
                using (SqlConnection cn = Konekcije.getSqlServer_Konektor())
                {
                    if (cn.State == ConnectionState.Closed)
                    {
                        cn.Open();

                    }
                    SqlCommand cmd = new SqlCommand("sp_HHT_StavkeUlaza", cn);
                    cmd.CommandType = CommandType.StoredProcedure;
                    cmd.Parameters.AddWithValue("@BrojDokumenta", BrDok);
                    cmd.Parameters.AddWithValue("@SifraArtikla", SifArt);
                    cmd.Parameters.AddWithValue("@Tip", Tip);
                    cmd.Parameters.AddWithValue("@Opcija", Opcija);

                    DataTable dt = new DataTable();
                    SqlDataAdapter da = new SqlDataAdapter(cmd);
                    da.Fill(dt);

                    var query = new List<UlazStavkeRazlikeModel>();
                    foreach (DataRow dr in dt.Rows)
                    {
                        var model = new UlazStavkeRazlikeModel
                        {
                            SifraArtikla = dr["sifart"].ToString(),
                            NazivArtikla = dr["nazart"].ToString(),
                            KolicinaNaruceno = dr["kolnar"].ToString(),
                            KolicinaZaprimljeno = dr["kolzap"].ToString(),
                            Razlika = dr["razl"].ToString(),
                        };

                        query.Add(model);
                    }

                    return query;
                     
                }

            }
            catch (Exception ex)
            {

                // A null here cannot be told apart from a null caused by a connection error, a
                // missing column or any other exception.
                return null;
            }
        }

    }
}
