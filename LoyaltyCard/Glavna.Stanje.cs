/*
 * Loads a loyalty card's balance and transaction history from SQL Server stored procedures when
 * the third tab is opened, and shows them on that tab. Both loaders follow the same steps: show a
 * loading dialog, wait briefly, open a connection, fill a DataTable from a stored procedure, map
 * each row to a model, and hide the dialog. Any exception hides the dialog and makes the loader
 * return null. The balance loader also writes two labels directly, while the history loader's list
 * becomes the CollectionView's source. The balance call is awaited before the history call starts.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Threading.Tasks;
using Acr.UserDialogs;
using LoyaltyCard.Klase;
using LoyaltyCard.Model;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace LoyaltyCard
{
    public partial class Glavna : TabbedPage
    {
        /// <summary>
        /// Only the tab at index 2 triggers any work. The other branches are empty, and the base
        /// handler runs only after both loads have finished.
        /// </summary>
        protected override async void OnCurrentPageChanged()
        {
            if (CurrentPage == Children[0] || CurrentPage == Children[1])
            {
                
            }
            else if (CurrentPage == Children[2])
            {
                // The returned list is discarded here. The useful effect of this call is that it
                // sets the point and KM labels.
                await napunistanje(ParametriTMP.BrojKartice);
                // If the history load fails, null is assigned as the ItemsSource.
                PrometCollectionView.ItemsSource = await napunistanjeanalitika(ParametriTMP.BrojKartice);

            }
            else if (CurrentPage == Children[3])
            {

            }
            else
            {

            }
            base.OnCurrentPageChanged();
        }


        public async Task<List<StanjeModel>> napunistanje(string brkart)
        {
            try
            {
                UserDialogs.Instance.ShowLoading("Prikupljam podatke.\nMolim pričekajte.");
                // Awaits for 300 ms after the dialog is shown, before the synchronous connection
                // and fill work begins.
                await Task.Delay(300);
                using SqlConnection cnn = Konekcije.getSqlServer_Konektor();
                // Open is called only when the connection comes back closed.
                if (cnn.State == System.Data.ConnectionState.Closed)
                    cnn.Open();

                SqlCommand cmd = new SqlCommand("sp_GetStanje", cnn);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.AddWithValue("@BrojKartice", brkart);
                cmd.Parameters.AddWithValue("@Tip", 1);
                DataTable dt = new DataTable();
                SqlDataAdapter da = new SqlDataAdapter(cmd);
                da.Fill(dt);

                List<StanjeModel> modllist = new List<StanjeModel>();

                foreach (DataRow dr in dt.Rows)
                {
                    StanjeModel mdl = new StanjeModel();
                    mdl.Kartica= dr["Kartica"].ToString();
                    mdl.SkupljeniBodovi = dr["BrojBodova"].ToString();
                    mdl.IznosSkupljeni = dr["KM"].ToString();
                    // The labels are overwritten on every row, so the last row's values remain.
                    // With no rows, the labels keep their earlier text.
                    txtbrojbodova.Text = "Stanje bodova: " + dr["BrojBodova"].ToString()+" BD";
                    txtiznoskm.Text = "Stanje KM: "+ dr["KM"].ToString()+" KM";

                    modllist.Add(mdl);
                }


                UserDialogs.Instance.HideLoading();





                return modllist;
            }
            catch(Exception ex)
            {
                UserDialogs.Instance.HideLoading();
                return null;
            }


            
        }
        /// <summary>
        /// Runs sp_GetStanjeAnalitika for the card and maps each row to a StanjeAnalitikaModel.
        /// Returns null on any exception.
        /// </summary>
        public async Task<List<StanjeAnalitikaModel>> napunistanjeanalitika(string brkart)
        {
            try
            {
                UserDialogs.Instance.ShowLoading("Prikupljam podatke.\nMolim pričekajte.");
                await Task.Delay(300);
                using SqlConnection cnn = Konekcije.getSqlServer_Konektor();
                if (cnn.State == System.Data.ConnectionState.Closed)
                    cnn.Open();

                SqlCommand cmd = new SqlCommand("sp_GetStanjeAnalitika", cnn);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.AddWithValue("@BrojKartice", brkart);
                DataTable dt = new DataTable();
                SqlDataAdapter da = new SqlDataAdapter(cmd);
                da.Fill(dt);

                List<StanjeAnalitikaModel> modllist = new List<StanjeAnalitikaModel>();

                foreach (DataRow dr in dt.Rows)
                {
                    StanjeAnalitikaModel mdl = new StanjeAnalitikaModel();
                    mdl.Kartica = dr["Kartica"].ToString();
                    // Datum is parsed from its string form and reformatted as day.month.year
                    // hour:minute. A DBNull or unparsable value throws, so the whole list is lost
                    // and null is returned.
                    mdl.Datum = Convert.ToDateTime(dr["Datum"].ToString()).ToString("dd.MM.yyyy HH:mm");
                    // A non-integer or empty BrojBodova also throws here. The same holds for KM
                    // below.
                    mdl.BrojBodova = Convert.ToInt32(dr["BrojBodova"].ToString());
                    mdl.Prodavnica = dr["Prodavnica"].ToString();
                    mdl.KM = Convert.ToDecimal(dr["KM"].ToString());
                    mdl.Tip = dr["TIP"].ToString();


                    modllist.Add(mdl);
                }


                UserDialogs.Instance.HideLoading();




                return modllist;
            }
            catch (Exception ex)
            {
                // The dialog is hidden on failure as well, so it does not stay on screen.
                UserDialogs.Instance.HideLoading();
                return null;
            }



        }



    }
}
