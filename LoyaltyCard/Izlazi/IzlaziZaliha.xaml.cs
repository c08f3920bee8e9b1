/*
 * Shows where one article is stocked. The constructor stores the article code, and each time the
 * page appears it opens a TCP connection to the configured address and port. It then calls a SQL
 * Server stored procedure with type 3 and that code, maps each returned row by column position
 * into a SkladistenjeProvjera, and binds the list to aa.
 */
using LoyaltyCard.Klase;
using LoyaltyCard.Model;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Net.Sockets;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace LoyaltyCard.Izlazi
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class IzlaziZaliha : ContentPage
    {
        /// <summary>
        /// Article code from the constructor, reused on every appearance.
        /// </summary>
        string artikal;
        public IzlaziZaliha(string sifart)
        {
            InitializeComponent();

            artikal = sifart;
        }

        /// <summary>
        /// Runs on every appearance, so returning to the page reloads the data. PregledZalihe is
        /// async void and is not awaited.
        /// </summary>
        protected override async void OnAppearing()
        {
            base.OnAppearing();
            PregledZalihe(artikal);
        }

        private async void PregledZalihe(string sifraartikla)
        {
            // The TcpClient constructor connects at once, so if that connection fails the database
            // query never runs.
            try
            {
                using TcpClient tcpClient = new TcpClient(ParametriTMP.IpAdresa, Convert.ToInt32(ParametriTMP.Port));

                using SqlConnection myConnection = Konekcije.getSqlServer_Konektor();
                myConnection.Open();
                DataTable dt = new DataTable();
                SqlCommand command = new SqlCommand("sp_ProvjeraLokacijeSSCCArrtikal", myConnection);
                command.CommandType = CommandType.StoredProcedure;
                command.Parameters.AddWithValue("@Tip", 3);
                command.Parameters.AddWithValue("@Uslov", Convert.ToString(sifraartikla));
                SqlDataAdapter da = new SqlDataAdapter(command);
                da.Fill(dt);

                // An empty result sets ItemsSource to null rather than leaving earlier rows shown.
                if (dt.Rows.Count != 0)
                {
                    List<SkladistenjeProvjera> skladistenjeTabele = new List<SkladistenjeProvjera>();
                    foreach (DataRow dr in dt.Rows)
                    {
                        SkladistenjeProvjera sk = new SkladistenjeProvjera();
                        // Columns are read by index 0 to 8, so the procedure's column order must
                        // match this mapping.
                        sk.SifraLokacije = dr[0].ToString();
                        sk.Lokacija = dr[1].ToString();
                        sk.Sscc = dr[2].ToString();
                        sk.SifraArtikla = dr[3].ToString();
                        sk.NazivArtikla = dr[4].ToString();
                        sk.Kolicina = dr[5].ToString();
                        sk.Jci = dr[6].ToString();
                        sk.Lot = dr[7].ToString();
                        // The date is parsed from its string form, so an empty or non-date value
                        // throws FormatException.
                        sk.RokTrajanja = Convert.ToDateTime(dr[8].ToString());
                        skladistenjeTabele.Add(sk);
                    }
                    aa.ItemsSource = skladistenjeTabele;
                }
                else
                {
                    aa.ItemsSource = null;
                }
                
                tcpClient.Close();

            }
            catch (Exception ex)
            {
                // A bare throw keeps the original stack trace.
                throw;
            }

        }
    }
}
