/*
 * Lets the user look up warehouse stock by location, SSCC or article code, and opens a picture
 * view for a chosen article. Completing the text entry or tapping the toolbar item first opens and
 * closes a TCP connection to the configured address and port. It then calls napunistavke with 1, 2
 * or 3, depending on which radio button is checked. napunistavke runs SQL Server stored
 * procedures, maps each result row into a Model.SkladistenjeProvjera and binds the list to the
 * collection view aa. Selecting a row stores its article code in fields that brnslika_Clicked
 * reads to push an IzlazSlika page.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Net.Sockets;
using LoyaltyCard.Izlazi;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace LoyaltyCard.Skladistenje
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ProvjeraLokacijeSSCC : ContentPage
    {
        /// <summary>
        /// Article code of the last selected row, read by brnslika_Clicked. It is not cleared after
        /// navigation, so it keeps its old value until a new row is selected.
        /// </summary>
        string sifraartikla;
        /// <summary>
        /// True between a row selection and the next picture navigation; brnslika_Clicked refuses
        /// to navigate while it is false.
        /// </summary>
        public Boolean selektovan;
        public ProvjeraLokacijeSSCC() 
        {
            InitializeComponent();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Focus goes to the input box each time the page shows, so a value can be entered
            // without tapping the box first.
            txtpodatak.Focus();
        }

        /// <summary>
        /// Returns true only if every character counts as a number under char.IsNumber, which
        /// includes Unicode digits. An empty string also gives true, but callers pass only
        /// non-empty text.
        /// </summary>
        public bool IsNumeric(string value)
        {
            return value.All(char.IsNumber);
        }

        /// <summary>
        /// Handles completion of the input box; ToolbarItem_Clicked runs the same steps.
        /// </summary>
        private async void txtpodatak_Completed(object sender, EventArgs e)
        {
            if (!string.IsNullOrEmpty(txtpodatak.Text))
            {
                try
                {
                    using TcpClient tcpc = new TcpClient(Klase.ParametriTMP.IpAdresa, Convert.ToInt32(Klase.ParametriTMP.Port));

                    // If the TCP connect above fails, the exception skips the query and is shown
                    // as an alert. The first checked radio button picks the mode; with none
                    // checked, nothing is queried.
                    if (rblokacija.IsChecked == true)
                    {
                        // napunistavke is async void and not awaited, so this method goes straight
                        // on to Close. Failures inside it are reported by its own catch block, not
                        // by the one here.
                        napunistavke(1);
                    }
                    else if (rbsscc.IsChecked == true)
                    {
                        napunistavke(2);
                    }
                    else if (rbartikal.IsChecked == true)
                    {
                        napunistavke(3);
                    }

                    tcpc.Close();

                }
                catch (Exception ex)
                {
                    await DisplayAlert("Greška!", ex.ToString(), "Ok");
                }

            }
            else
            {
                // Empty input is rejected before any connection is tried, and focus returns to the
                // box.
                await DisplayAlert("Greška!", "Morate unijeti vrijednost.", "Ok");
                txtpodatak.Focus();
            }
        }
        private async void napunistavke(int tipizv)
        {
            try
            {
                using TcpClient tcpc = new TcpClient(Klase.ParametriTMP.IpAdresa, Convert.ToInt32(Klase.ParametriTMP.Port));

                if (tipizv == 1)
                {
                    int tip = 0;
                    // Digits-only input is sent with tip 1 and anything else with tip 2; for
                    // example, "1204" gives 1 and "A-12" gives 2.
                    if (IsNumeric(txtpodatak.Text) == true)
                    {
                        tip = 1;
                    }
                    else
                    {
                        tip = 2;
                    }
                    using (SqlConnection conn = Klase.Konekcije.getSqlServer_Konektor())
                    {
                        conn.Open();
                        DataTable dt = new DataTable();
                        SqlCommand cmd = new SqlCommand("sp_GetLokacija", conn);
                        cmd.CommandType = System.Data.CommandType.StoredProcedure;
                        cmd.Parameters.AddWithValue("@LokacijaPar", Convert.ToString(txtpodatak.Text));
                        cmd.Parameters.AddWithValue("@Tip", Convert.ToInt32(tip));
                        SqlDataAdapter da = new SqlDataAdapter(cmd);
                        da.Fill(dt);

                        // When no location matches, the list is cleared instead of leaving old
                        // results on screen.
                        if (dt.Rows.Count != 0)
                        {
                            int spar = 0;
                            foreach (DataRow dr in dt.Rows)
                            {
                                // When several rows come back, each pass overwrites spar, so the
                                // first column of the last row wins; rows with 5 then 9 give 9.
                                spar = Convert.ToInt32(dr[0]);
                            }

                            // A second connection is opened for the detail query while the first
                            // one is still open.
                            using (SqlConnection conn1 = Klase.Konekcije.getSqlServer_Konektor())
                            {
                                conn1.Open();
                                DataTable dt1 = new DataTable();
                                SqlCommand cmd1 = new SqlCommand("sp_ProvjeraLokacijeSSCCArrtikal", conn1);
                                cmd1.CommandType = System.Data.CommandType.StoredProcedure;
                                cmd1.Parameters.AddWithValue("@Tip", 1);
                                // The location key goes in as text through @Uslov, the same
                                // parameter that modes 2 and 3 fill with the raw input.
                                cmd1.Parameters.AddWithValue("@Uslov", Convert.ToString(spar));

                                SqlDataAdapter da1 = new SqlDataAdapter(cmd1);
                                da1.Fill(dt1);

                                int br = dt1.Rows.Count;
                                List<Model.SkladistenjeProvjera> art = new List<Model.SkladistenjeProvjera>();
                                // Columns are read by position 0 to 8, so the procedure's result
                                // must keep the order matching the property assignments below. The
                                // same mapping is repeated in modes 2 and 3.
                                foreach (DataRow dr in dt1.Rows)
                                {
                                    Model.SkladistenjeProvjera a = new Model.SkladistenjeProvjera();
                                    a.SifraLokacije = dr[0].ToString();
                                    a.Lokacija = dr[1].ToString();
                                    a.Sscc = dr[2].ToString();
                                    a.SifraArtikla = dr[3].ToString();
                                    a.NazivArtikla = dr[4].ToString();
                                    a.Kolicina = dr[5].ToString();
                                    a.Jci = dr[6].ToString();
                                    a.Lot = dr[7].ToString();
                                    // The expiry date is taken as it comes; a DBNull becomes
                                    // DateTime.MinValue.
                                    a.RokTrajanja = Convert.ToDateTime(dr[8] == DBNull.Value ? null : dr[8]);

                                    art.Add(a);
                                }
                                // Setting ItemsSource replaces the whole list on each lookup.
                                aa.ItemsSource = art;
                            }
                        }
                        else
                            aa.ItemsSource = null;
                    }
                }
                else if (tipizv == 2)
                {
                    using (SqlConnection conn1 = Klase.Konekcije.getSqlServer_Konektor())
                    {
                        conn1.Open();
                        DataTable dt1 = new DataTable();
                        SqlCommand cmd1 = new SqlCommand("sp_ProvjeraLokacijeSSCCArrtikal", conn1);
                        cmd1.CommandType = System.Data.CommandType.StoredProcedure;
                        // Mode 2 skips sp_GetLokacija; the entered text goes to the detail
                        // procedure unchanged.
                        cmd1.Parameters.AddWithValue("@Tip", 2);
                        cmd1.Parameters.AddWithValue("@Uslov", Convert.ToString(txtpodatak.Text));

                        SqlDataAdapter da1 = new SqlDataAdapter(cmd1);
                        da1.Fill(dt1);


                        if (dt1.Rows.Count != 0)
                        {
                            int br = dt1.Rows.Count;
                            List<Model.SkladistenjeProvjera> sscc = new List<Model.SkladistenjeProvjera>();
                            foreach (DataRow dr in dt1.Rows)
                            {
                                Model.SkladistenjeProvjera s = new Model.SkladistenjeProvjera();
                                s.SifraLokacije = dr[0].ToString();
                                s.Lokacija = dr[1].ToString();
                                s.Sscc = dr[2].ToString();
                                s.SifraArtikla = dr[3].ToString();
                                s.NazivArtikla = dr[4].ToString();
                                s.Kolicina = dr[5].ToString();
                                s.Jci = dr[6].ToString();
                                s.Lot = dr[7].ToString();
                                s.RokTrajanja = Convert.ToDateTime(dr[8] == DBNull.Value ? null : dr[8]);

                                sscc.Add(s);
                            }
                            aa.ItemsSource = sscc;
                        }
                        else
                            aa.ItemsSource = null;
                    }
                }
                else if (tipizv == 3)
                {
                    using (SqlConnection conn1 = Klase.Konekcije.getSqlServer_Konektor())
                    {
                        conn1.Open();
                        DataTable dt1 = new DataTable();
                        SqlCommand cmd1 = new SqlCommand("sp_ProvjeraLokacijeSSCCArrtikal", conn1);
                        cmd1.CommandType = System.Data.CommandType.StoredProcedure;
                        // Mode 3 sends the raw text with @Tip 3, and its rows are mapped exactly
                        // as in the other modes.
                        cmd1.Parameters.AddWithValue("@Tip", 3);
                        cmd1.Parameters.AddWithValue("@Uslov", Convert.ToString(txtpodatak.Text));

                        SqlDataAdapter da1 = new SqlDataAdapter(cmd1);
                        da1.Fill(dt1);

                        if (dt1.Rows.Count != 0)
                        {
                            int br = dt1.Rows.Count;
                            List<Model.SkladistenjeProvjera> art = new List<Model.SkladistenjeProvjera>();
                            foreach (DataRow dr in dt1.Rows)
                            {
                                Model.SkladistenjeProvjera a = new Model.SkladistenjeProvjera();
                                a.SifraLokacije = dr[0].ToString();
                                a.Lokacija = dr[1].ToString();
                                a.Sscc = dr[2].ToString();
                                a.SifraArtikla = dr[3].ToString();
                                a.NazivArtikla = dr[4].ToString();
                                a.Kolicina = dr[5].ToString();
                                a.Jci = dr[6].ToString();
                                a.Lot = dr[7].ToString();
                                a.RokTrajanja = Convert.ToDateTime(dr[8] == DBNull.Value ? null : dr[8]);

                                art.Add(a);
                            }
                            aa.ItemsSource = art;
                        }
                        else
                            aa.ItemsSource = null;
                    }
                }
                // After a successful lookup, focus returns to the input so the next value can be
                // entered directly. When an exception is thrown, the catch skips this step.
                txtpodatak.Focus();
                tcpc.Close();
            }
            catch (Exception ex)
            {
                // ex.ToString() puts the exception type, message and stack trace into the alert.
                await DisplayAlert("Greška!", ex.ToString(), "Ok");
            }
        }
        /// <summary>
        /// Toolbar counterpart of txtpodatak_Completed, with identical checks and dispatch.
        /// </summary>
        private async void ToolbarItem_Clicked(object sender, EventArgs e)
        {
            if (!string.IsNullOrEmpty(txtpodatak.Text))
            {
                try
                {
                    using TcpClient tcpc = new TcpClient(Klase.ParametriTMP.IpAdresa, Convert.ToInt32(Klase.ParametriTMP.Port));

                    if (rblokacija.IsChecked == true)
                    {
                        napunistavke(1);
                    }
                    else if (rbsscc.IsChecked == true)
                    {
                        napunistavke(2);
                    }
                    else if (rbartikal.IsChecked == true)
                    {
                        napunistavke(3);
                    }

                    tcpc.Close();

                }
                catch (Exception ex)
                {
                    await DisplayAlert("Greška!", ex.ToString(), "Ok");
                }

            }
            else
            {
                await DisplayAlert("Greška!", "Morate unijeti vrijednost.", "Ok");
                txtpodatak.Focus();
            }
        }

        /// <summary>
        /// Remembers the article code of the chosen row for the picture button.
        /// </summary>
        private async void aa_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // An empty selection makes this index throw, and the catch shows that as an alert.
                // In that case selektovan keeps its previous value.
                var zag = e.CurrentSelection[0] as Model.SkladistenjeProvjera;
                sifraartikla = zag.SifraArtikla;
                selektovan = true;
            }
            catch (Exception ex)
            {
                await DisplayAlert("Greška", ex.ToString(), "OK");
            }
        }

        /// <summary>
        /// Opens IzlazSlika with the stored article code, but only after a row has been selected.
        /// </summary>
        private async void brnslika_Clicked(object sender, EventArgs e)
        {
            try
            {
                if (selektovan == true)
                {
                    await this.Navigation.PushAsync(new IzlazSlika(sifraartikla));
                    // Cleared after navigation so that viewing another picture needs a new
                    // selection; sifraartikla itself is kept.
                    selektovan = false;
                }
                else
                    await DisplayAlert("Greška", "Označite stavku.", "OK");
            }
            catch (Exception ex)
            {
                await DisplayAlert("Greška", ex.ToString(), "OK");
            }
        }
    }
}
