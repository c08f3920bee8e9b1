/*
 * Tapping the page's button opens a SQL Server connection from Konekcije.getSqlServer_Konektor,
 * counts the rows of TEST_TABELA, and shows that count in an alert.
 */
using System;
using System.Data.SqlClient;
using System.Linq;
using LoyaltyCard.Klase;
using Xamarin.Forms;

namespace LoyaltyCard
{
    public partial class MainPage : ContentPage
    {
        public MainPage()
        {
            InitializeComponent();

        }
      

        private void Button_Clicked(object sender, EventArgs e)
        {
            //prvo test sql server-a

            try
            {
                using SqlConnection konekcija = Konekcije.getSqlServer_Konektor();
                konekcija.Open();

                string sql = "Select count(*) from TEST_TABELA";
                SqlCommand command = new SqlCommand(sql, konekcija);

                // COUNT(*) yields an int as the first column of the single row, so the cast from
                // ExecuteScalar holds.
                int br = (int)command.ExecuteScalar();

                DisplayAlert("Poruka", br.ToString(), "OK");
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                // After logging the message, the exception is rethrown unchanged rather than
                // handled here.
                throw;
            }


        }
    }
}
