/*
 * Provides the inventory start page, whose button pushes the active-inventory page, and a helper
 * that loads the current user's active inventories. The helper calls the stored procedure
 * sp_GetAktivneInventure with the user from ParametriTMP and maps each result row to an
 * InventureModel.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Threading.Tasks;
using LoyaltyCard.Klase;
using LoyaltyCard.Model;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace LoyaltyCard.Inventura
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class InventureGlavna : ContentPage
    {
        public InventureGlavna()
        {
            InitializeComponent();
        }
        private async void Button_Clicked(object sender, EventArgs e)
        {
            await Navigation.PushAsync(new InventureAktivne());
        }
    }

    public class InventureHelper
    {
        public static async Task<List<InventureModel>> GetAktivni()
        {
            List<InventureModel> lstInventure;
            try
            {
                using SqlConnection cn = Konekcije.getSqlServer_Konektor();
                // Opens the connection only when it is closed, so a connection that comes back
                // already open is used as is.
                if (cn.State == ConnectionState.Closed) cn.Open();
                var cmd = new SqlCommand("sp_GetAktivneInventure", cn);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.AddWithValue("@Korisnik", ParametriTMP.get_Korisnik());

                DataTable dt = new DataTable();
                SqlDataAdapter da = new SqlDataAdapter(cmd);
                da.Fill(dt);

                lstInventure = new List<InventureModel>();

                // Each row must have BRDOK, TIPDOK, NAZDOK, BRSTV, SIFSKL and NAZSKL. BRSTV must
                // parse as an integer, so a DBNull there, which becomes an empty string, makes
                // Convert throw.
                foreach (DataRow r in dt.Rows)
                {
                    InventureModel inventure = new InventureModel
                    {
                        BrInv = r["BRDOK"].ToString(),
                        TipInv = r["TIPDOK"].ToString(),
                        NazovTipa = r["NAZDOK"].ToString(),
                        BrStv = Convert.ToInt32(r["BRSTV"].ToString()),
                        Skl = r["SIFSKL"].ToString(),
                        NazSkl = r["NAZSKL"].ToString(),
                    };
                    lstInventure.Add(inventure);
                }
            }
            catch (Exception e)
            {
                // Rethrows with the original stack trace, so any SQL or conversion error reaches
                // the caller.
                throw;
            }
            return lstInventure;
        }

    }
}
