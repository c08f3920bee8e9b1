/*
 * Runs SQL Server stored procedures and maps the rows they return into lists of model objects.
 * Every method takes the same path: get a connection from Konekcije.getSqlServer_Konektor, open it
 * if it is closed, call one stored procedure with the given parameters, fill a DataTable through a
 * SqlDataAdapter, then copy each row into a model, mostly as strings. The methods share no state
 * and need no call order. A query that returns no rows gives an empty list, while a caught failure
 * gives null, so callers must handle both.
 */
using LoyaltyCard.Klase;
using LoyaltyCard.Model;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;

namespace LoyaltyCard.Izlazi
{
    /// <summary>
    /// Holds only static query methods and no fields. Each call opens and disposes its own
    /// connection.
    /// </summary>
    public class IzlaziHelper
    {
        /// <summary>
        /// Lists rows from sp_HHT_PregledNarudzbi for the user held in ParametriTMP. The method
        /// contains no await, so it runs synchronously on the caller's thread and returns a task
        /// that is already completed.
        /// </summary>
        public static async System.Threading.Tasks.Task<List<IzlaziAkviniModel>> GetAktivni()
        {
            // The using declaration sits inside the try, so the connection is disposed when the
            // try block is left, including before the catch runs.
            try
            {
                using SqlConnection con = Konekcije.getSqlServer_Konektor();
                // The connection is opened only when Closed, in case the factory hands back one
                // that is already open.
                if (con.State == ConnectionState.Closed)
                    con.Open();
                SqlCommand cmd =
                new SqlCommand("sp_HHT_PregledNarudzbi", con);
                cmd.CommandType = CommandType.StoredProcedure;
                // The user is read from ParametriTMP at the moment of the call, so the result
                // follows whatever user is stored there at that time.
                cmd.Parameters.AddWithValue("@Kor", ParametriTMP.get_Korisnik());
                DataTable dt_base = new DataTable();
                SqlDataAdapter adp = new SqlDataAdapter(cmd);
                // Fill runs the procedure and loads every result row into memory before any
                // mapping starts.
                adp.Fill(dt_base);

                var response = new List<IzlaziAkviniModel>();
                foreach (DataRow row in dt_base.Rows)
                {
                    // A NULL column gives DBNull, whose ToString is an empty string, so text
                    // fields become "" rather than null. Datum, however, goes through
                    // Convert.ToDateTime, which throws FormatException on an empty string and
                    // parses by the current culture. One row with an empty or unparsable vrijeme
                    // therefore drops the whole list.
                    var retVal = new IzlaziAkviniModel
                    {
                        BrDok = row["BRDOK"].ToString(),
                        BrNar = row["ERPDokUMENT"].ToString(),
                        SifPart = row["idpartner"].ToString(),
                        NazPart = row["nazivpartnera"].ToString(),
                        DostavnoMjesto = row["iddostavnomjesto"].ToString(),
                        BrPodNar = row["brpnar"].ToString(),
                        BrArt = row["brojstavki"].ToString(),
                        Status = row["status"].ToString(),
                        Korisnik = row["korisnik"].ToString(),
                        Napomena = row["napomena"].ToString(),
                        Datum = Convert.ToDateTime(row["vrijeme"].ToString()),
                    };
                    response.Add(retVal);
                }
                Int32 count = dt_base.Rows.Count;
                return response;
            }
            catch (Exception ex)
            {
                // Any exception ends here, including a mapping FormatException or a missing-column
                // error, and the exception object is discarded.
                return null;
            }
        }
        /// <summary>
        /// Same mapping and failure rules as GetAktivni, but it calls
        /// sp_AND_PregledNarudzbiKorisnik and takes the user as an argument instead of reading
        /// ParametriTMP.
        /// </summary>
        public static async System.Threading.Tasks.Task<List<IzlaziAkviniModel>> GetAktivniKorisnik(string korisnik)
        {
            try
            {
                using SqlConnection con = Konekcije.getSqlServer_Konektor();
                if (con.State == ConnectionState.Closed)
                    con.Open();
                SqlCommand cmd =
                new SqlCommand("sp_AND_PregledNarudzbiKorisnik", con);
                cmd.CommandType = CommandType.StoredProcedure;
                // In ADO.NET, a parameter whose Value is null is treated as not supplied rather
                // than as SQL NULL. A null korisnik therefore causes a SqlException, and the
                // method returns null.
                cmd.Parameters.AddWithValue("@Kor", korisnik);
                DataTable dt_base = new DataTable();
                SqlDataAdapter adp = new SqlDataAdapter(cmd);
                adp.Fill(dt_base);

                var response = new List<IzlaziAkviniModel>();
                foreach (DataRow row in dt_base.Rows)
                {
                    var retVal = new IzlaziAkviniModel
                    {
                        BrDok = row["BRDOK"].ToString(),
                        BrNar = row["ERPDokUMENT"].ToString(),
                        SifPart = row["idpartner"].ToString(),
                        NazPart = row["nazivpartnera"].ToString(),
                        DostavnoMjesto = row["iddostavnomjesto"].ToString(),
                        BrPodNar = row["brpnar"].ToString(),
                        BrArt = row["brojstavki"].ToString(),
                        Status = row["status"].ToString(),
                        Korisnik = row["korisnik"].ToString(),
                        Napomena = row["napomena"].ToString(),
                        Datum = Convert.ToDateTime(row["vrijeme"].ToString()),
                    };
                    response.Add(retVal);
                }
                Int32 count = dt_base.Rows.Count;
                return response;
            }
            catch (Exception ex)
            {
                return null;
            }
        }
        /// <summary>
        /// Lists the lines of one document and sub-order from sp_FrmIzlazNarKupStavke. Unlike the
        /// two methods above, it catches only SqlException.
        /// </summary>
        public static async System.Threading.Tasks.Task<List<IzlazStavkeModel>> GetStavke(string BrDok, string BrPodDok)
        {
            try
            {
                using SqlConnection con = Konekcije.getSqlServer_Konektor();
                if (con.State == ConnectionState.Closed)
                    con.Open();
                SqlCommand cmd =
                new SqlCommand("sp_FrmIzlazNarKupStavke", con);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.AddWithValue("@BrojDokumenta", BrDok);
                cmd.Parameters.AddWithValue("@BrojPodnarudzbe", BrPodDok);
                DataTable dt_base = new DataTable();
                SqlDataAdapter adp = new SqlDataAdapter(cmd);
                adp.Fill(dt_base);

                var response = new List<IzlazStavkeModel>();
                foreach (DataRow row in dt_base.Rows)
                {
                    // SifArt and NazArt are upper-cased with the current culture, so for example
                    // "abc" becomes "ABC". A column missing from the result throws
                    // ArgumentException from the row indexer. That exception is not a
                    // SqlException, so it reaches the caller instead of producing null.
                    var retVal = new IzlazStavkeModel
                    {
                        Rb = row["RBR"].ToString(),
                        SifArt = row["SIFART"].ToString().ToUpper(),
                        NazArt = row["NAZART"].ToString().ToUpper(),
                        KolNar = row["KOLNAR"].ToString(),
                        KolIsp = row["KOLISP"].ToString(),
                        SSCC = row["SSCC"].ToString(),
                        Lokacija = row["LOKACIJA"].ToString(),
                        LokacijaId = row["LokacijaId"].ToString(),
                        Tip = row["TIP"].ToString(),
                        Obradjeno = row["OBRADJENO"].ToString(),
                        PrimarniBarKod = row["PrimarniBarKod"].ToString(),
                        Razlika = row["Razlika"].ToString()
                    };
                    response.Add(retVal);
                }
                Int32 count = dt_base.Rows.Count;

                return response;
            }
            catch (SqlException ex)
            {
                // Only database errors become null here. Conversion and column errors propagate.
                return null;
            }
        }
        /// <summary>
        /// Lists the rows from sp_IzlazStavkaIspravka for one article on a document and
        /// sub-document. Each row carries two location and SSCC pairs plus the ordered and
        /// delivered quantities.
        /// </summary>
        public static async System.Threading.Tasks.Task<List<IzlazStavkaIspravka>> GetStavkaIspravka(string BrDok, string BrPodDok, string SifraArtikla)
        {
            try
            {
                using SqlConnection con = Konekcije.getSqlServer_Konektor();
                if (con.State == ConnectionState.Closed)
                    con.Open();
                SqlCommand cmd =
                new SqlCommand("sp_IzlazStavkaIspravka", con);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.AddWithValue("@BrojDokumenta", BrDok);
                cmd.Parameters.AddWithValue("@BrojPoddokumenta", BrPodDok);
                cmd.Parameters.AddWithValue("@SifraArtikla", SifraArtikla);
                DataTable dt_base = new DataTable();
                SqlDataAdapter adp = new SqlDataAdapter(cmd);
                adp.Fill(dt_base);

                var response = new List<IzlazStavkaIspravka>();
                foreach (DataRow row in dt_base.Rows)
                {
                    // Only Lokacija1Id and Lokacija are upper-cased. LokacijaId, Lokacija1 and the
                    // other fields keep the case the procedure returns, so comparisons between the
                    // paired fields may need to ignore case.
                    var retVal = new IzlazStavkaIspravka
                    {
                        LokacijaId = row["LokacijaId"].ToString(),
                        Lokacija1Id = row["Lokacija1Id"].ToString().ToUpper(),
                        Lokacija = row["Lokacija"].ToString().ToUpper(),
                        Lokacija1 = row["Lokacija1"].ToString(),
                        Sscc = row["Sscc"].ToString(),
                        Sscc1 = row["Sscc1"].ToString(),
                        SifraArtikla = row["SifraArtikla"].ToString(),
                        NazivArtikla = row["NazivArtikla"].ToString(),
                        KolicinaNaruceno = row["KolicinaNaruceno"].ToString(),
                        KolicinaIsporuceno = row["KolicinaIsporuceno"].ToString(),
                    };
                    response.Add(retVal);
                }
                Int32 count = dt_base.Rows.Count;

                return response;
            }
            catch (SqlException ex)
            {
                return null;
            }
        }
        /// <summary>
        /// Reads sp_IzlRazlike for a document and sub-order into the same IzlazStavkeModel that
        /// GetStavke uses, but it fills fewer of its fields.
        /// </summary>
        public static async System.Threading.Tasks.Task<List<IzlazStavkeModel>> GetRazlike(string BrDok, string BrPodDok)
        {
            try
            {
                using SqlConnection con = Konekcije.getSqlServer_Konektor();
                if (con.State == ConnectionState.Closed)
                    con.Open();
                SqlCommand cmd =
                new SqlCommand("sp_IzlRazlike", con);
                cmd.CommandType = CommandType.StoredProcedure;
                // The parameter names differ from those in GetStavke (@BrDok and @BrPodnar here),
                // because each must match its own procedure's declaration.
                cmd.Parameters.AddWithValue("@BrDok", BrDok);
                cmd.Parameters.AddWithValue("@BrPodnar", BrPodDok);
                DataTable dt_base = new DataTable();
                SqlDataAdapter adp = new SqlDataAdapter(cmd);
                adp.Fill(dt_base);

                var response = new List<IzlazStavkeModel>();
                foreach (DataRow row in dt_base.Rows)
                {
                    // Only six fields are set. Rb, SSCC, Lokacija, LokacijaId, Tip and Obradjeno
                    // are not assigned, so code that reads them from these results gets the
                    // model's unassigned values.
                    var retVal = new IzlazStavkeModel
                    {
                        SifArt = row["SIFRAARTIKLA"].ToString().ToUpper(),
                        NazArt = row["NAZIVARTIKLA"].ToString().ToUpper(),
                        KolNar = row["KOLNARUCENO"].ToString(),
                        KolIsp = row["KOLISPORUCENO"].ToString(),
                        Razlika = row["RAZLIKA"].ToString(),
                        PrimarniBarKod = row["PrimarniBarKod"].ToString()
                    };
                    response.Add(retVal);
                }
                Int32 count = dt_base.Rows.Count;

                return response;
            }
            catch (SqlException ex)
            {
                return null;
            }
        }
        /// <summary>
        /// Runs sp_AND_IzlazKontrola for one SSCC and returns every row it yields as a list, not
        /// just a single record.
        /// </summary>
        public static async System.Threading.Tasks.Task<List<IzlazKontrolaModel>> GetKontrolaZaglavlje(string SSCC)
        {
            try
            {
                using SqlConnection con = Konekcije.getSqlServer_Konektor();
                if (con.State == ConnectionState.Closed)
                    con.Open();
                SqlCommand cmd =
                new SqlCommand("sp_AND_IzlazKontrola", con);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.AddWithValue("@SSCC", SSCC);
                DataTable dt_base = new DataTable();
                SqlDataAdapter adp = new SqlDataAdapter(cmd);
                adp.Fill(dt_base);

                var response = new List<IzlazKontrolaModel>();
                foreach (DataRow row in dt_base.Rows)
                {
                    // BrojPodDokumenta, SSCC and Status are upper-cased. The count fields Ukupno,
                    // Komisionirano, Otkazano and NijeObradjeno stay as the strings the procedure
                    // returns, with "" for NULL.
                    var retVal = new IzlazKontrolaModel
                    {
                        BrojDokumenta = row["BrojDokumenta"].ToString(),
                        BrojPodDokumenta = row["BrojPodDokumenta"].ToString().ToUpper(),
                        SSCC = row["SSCC"].ToString().ToUpper(),
                        Status = row["Status"].ToString().ToUpper(),
                        Ukupno = row["Ukupno"].ToString(),
                        Komisionirano = row["Komisionirano"].ToString(),
                        Otkazano = row["Otkazano"].ToString(),
                        NijeObradjeno = row["NijeObradjeno"].ToString(),
                        Partner = row["Partner"].ToString(),
                        DostavnoMjesto = row["DostavnoMjesto"].ToString(),
                        Korisnik = row["Korisnik"].ToString(),
                    };
                    response.Add(retVal);
                }
                Int32 count = dt_base.Rows.Count;

                return response;
            }
            catch (SqlException ex)
            {
                return null;
            }
        }
        /// <summary>
        /// Runs sp_AND_IzlazKontrolaStavke filtered by document, sub-document, SSCC, article and
        /// type. All five parameters are always sent, so a null argument again counts as not
        /// supplied, and how an empty string filters is decided inside the procedure.
        /// </summary>
        public static async System.Threading.Tasks.Task<List<IzlazStavkeModel>> GetKontrolaStavke(string BrDok, string BrPodDok, string SSCC, string Artikal, string Tip)
        {
            try
            {
                using SqlConnection con = Konekcije.getSqlServer_Konektor();
                if (con.State == ConnectionState.Closed)
                    con.Open();
                SqlCommand cmd =
                new SqlCommand("sp_AND_IzlazKontrolaStavke", con);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.AddWithValue("@BrojDokumenta", BrDok);
                cmd.Parameters.AddWithValue("@BrojPodDokumenta", BrPodDok);
                cmd.Parameters.AddWithValue("@SSCC", SSCC);
                cmd.Parameters.AddWithValue("@Artikal", Artikal);
                cmd.Parameters.AddWithValue("@Tip", Tip);
                DataTable dt_base = new DataTable();
                SqlDataAdapter adp = new SqlDataAdapter(cmd);
                adp.Fill(dt_base);

                var response = new List<IzlazStavkeModel>();
                foreach (DataRow row in dt_base.Rows)
                {
                    // The column names here use a different case than in GetStavke (LOKACIJAID,
                    // Obradjeno). DataRow lookup by name falls back to a case-insensitive match,
                    // so both forms resolve as long as the table has no two columns differing only
                    // by case.
                    var retVal = new IzlazStavkeModel
                    {
                        Rb = row["RBR"].ToString(),
                        SifArt = row["SIFART"].ToString().ToUpper(),
                        NazArt = row["NAZART"].ToString().ToUpper(),
                        KolNar = row["KOLNAR"].ToString(),
                        KolIsp = row["KOLISP"].ToString(),
                        SSCC = row["SSCC"].ToString(),
                        Lokacija = row["LOKACIJA"].ToString(),
                        LokacijaId = row["LOKACIJAID"].ToString(),
                        PrimarniBarKod = row["PrimarniBarKod"].ToString(),
                        Tip = row["TIP"].ToString(),
                        Obradjeno = row["Obradjeno"].ToString()
                    };
                    response.Add(retVal);
                }
                Int32 count = dt_base.Rows.Count;

                return response;
            }
            catch (SqlException ex)
            {
                // As in the other line queries, only a SqlException is turned into null, and the
                // exception itself is not kept.
                return null;
            }
        }
    }
}
