/*
 * Runs SQL Server stored procedures and copies each result row, column by column, into a list of
 * model objects. One method calls a procedure with no parameters; the other two pass an int code
 * as @IdPS, each to its own procedure. Every call opens its own connection from the shared factory
 * and keeps no state, so the methods can be called in any order. Any exception is swallowed and
 * returned as null, so callers must tell null (failure) apart from an empty list (no rows).
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;

namespace LoyaltyCard.Prenos
{
    public class PrenosHelper
    {
        /*
       * Vraća podatke iz tabele Biračkih mjesta
       */
        public async static System.Threading.Tasks.Task<List<Model.BirackaMjesta>> GetBm()
        {
            // Every failure lands in the catch below and yields null: opening the connection,
            // running the procedure, or a column that cannot be converted.
            try
            {
                // The using block disposes the connection when the method leaves, whether by
                // return or by exception.
                using (SqlConnection con = LoyaltyCard.Klase.Konekcije.getSqlServer_Konektor())
                {
                    //Open connection    
                    if (con.State == System.Data.ConnectionState.Closed)
                        con.Open();
                    //create object of SqlCommand  
                    SqlCommand cmd = new SqlCommand("sp_AND_Get_BirackaMjesta", con);
                    //Set Type  
                    cmd.CommandType = System.Data.CommandType.StoredProcedure;
                    //Filled data into dataTable  
                    DataTable dtbl = new DataTable();
                    // The adapter runs the procedure and loads the whole result into memory before
                    // mapping starts; with zero rows the loop is skipped and an empty list comes
                    // back.
                    SqlDataAdapter da = new SqlDataAdapter(cmd);
                    da.Fill(dtbl);
                    List<Model.BirackaMjesta> lista = new List<Model.BirackaMjesta>();
                    foreach (DataRow dr in dtbl.Rows)
                    {
                        Model.BirackaMjesta m = new Model.BirackaMjesta();
                        // Id is read through its string form, so "42" becomes 42, but a DBNull
                        // gives an empty string, which makes Convert.ToInt32 throw and turns the
                        // whole result into null.
                        m.Id = Convert.ToInt32(dr["Id"].ToString());
                        // For the text columns a DBNull becomes an empty string rather than null.
                        m.Lokacija = dr["Lokacija"].ToString();
                        m.LokacijaCyr = dr["LokacijaCyr"].ToString();
                        m.MunicipalityCode = dr["MunicipalityCode"].ToString();
                        m.MunicipalityName = dr["MunicipalityName"].ToString();
                        m.PsCode = dr["PsCode"].ToString();
                        m.PsName = dr["PsName"].ToString();
                        m.PsNameCyr = dr["PsNameCyr"].ToString();


                        lista.Add(m);
                    }
                    // Close runs only for a non-empty result; for an empty one the using block
                    // still closes the connection when it disposes it.
                    if (dtbl.Rows.Count > 0)
                    {
                        con.Close();
                    }


                    return lista;
                }
            }
            catch (Exception)
            {
                // Null here means failure, not an empty result.
                return null;
            }
        }
        public async static System.Threading.Tasks.Task<List<Model.PrenosStavkeModel>> GetStavke(int PsCode)
        {
            try
            {
                using (SqlConnection con = LoyaltyCard.Klase.Konekcije.getSqlServer_Konektor())
                {
                    //Open connection    
                    if (con.State == System.Data.ConnectionState.Closed)
                        con.Open();
                    //create object of SqlCommand  
                    SqlCommand cmd = new SqlCommand("sp_AND_GetStavke_Prenos_gcb", con);
                    //Set Type  
                    cmd.CommandType = System.Data.CommandType.StoredProcedure;
                    // AddWithValue takes the parameter type from the int argument.
                    cmd.Parameters.AddWithValue("@IdPS", PsCode);
                    //Filled data into dataTable  
                    DataTable dtbl = new DataTable();
                    SqlDataAdapter da = new SqlDataAdapter(cmd);
                    da.Fill(dtbl);
                    List<Model.PrenosStavkeModel> lista = new List<Model.PrenosStavkeModel>();
                    foreach (DataRow dr in dtbl.Rows)
                    {
                        Model.PrenosStavkeModel m = new Model.PrenosStavkeModel();
                        // As in GetBm, a row with a DBNull Id makes the whole call return null
                        // instead of a partial list.
                        m.Id = Convert.ToInt32(dr["Id"].ToString());
                        m.SaLokacije = dr["SaLokacije"].ToString();
                        m.NaLokaciju = dr["NaLokaciju"].ToString();
                        m.Sn = dr["Sn"].ToString();

                        lista.Add(m);
                    }
                    if (dtbl.Rows.Count > 0)
                    {
                        con.Close();
                    }


                    return lista;
                }
            }
            catch (Exception)
            {
                return null;
            }
        }
        /// <summary>
        /// Same parameter, columns and mapping as GetStavke, but a different stored procedure
        /// supplies the rows.
        /// </summary>
        public async static System.Threading.Tasks.Task<List<Model.PrenosStavkeModel>> GetStavkeSkl(int PsCode)
        {
            try
            {
                using (SqlConnection con = LoyaltyCard.Klase.Konekcije.getSqlServer_Konektor())
                {
                    //Open connection    
                    if (con.State == System.Data.ConnectionState.Closed)
                        con.Open();
                    //create object of SqlCommand  
                    SqlCommand cmd = new SqlCommand("sp_AND_GetStavke_Prenos_skl", con);
                    //Set Type  
                    cmd.CommandType = System.Data.CommandType.StoredProcedure;
                    // The code goes under the same parameter name as in GetStavke.
                    cmd.Parameters.AddWithValue("@IdPS", PsCode);
                    //Filled data into dataTable  
                    DataTable dtbl = new DataTable();
                    SqlDataAdapter da = new SqlDataAdapter(cmd);
                    da.Fill(dtbl);
                    List<Model.PrenosStavkeModel> lista = new List<Model.PrenosStavkeModel>();
                    foreach (DataRow dr in dtbl.Rows)
                    {
                        Model.PrenosStavkeModel m = new Model.PrenosStavkeModel();
                        m.Id = Convert.ToInt32(dr["Id"].ToString());
                        m.SaLokacije = dr["SaLokacije"].ToString();
                        m.NaLokaciju = dr["NaLokaciju"].ToString();
                        m.Sn = dr["Sn"].ToString();

                        lista.Add(m);
                    }
                    if (dtbl.Rows.Count > 0)
                    {
                        con.Close();
                    }


                    return lista;
                }
            }
            catch (Exception)
            {
                // As in the other methods, null signals an exception, while an empty list means
                // the procedure returned no rows.
                return null;
            }
        }

    }
}
