/*
 * Handles an entry form on a tabbed page. When the page appears it loads its data and puts focus
 * on the SSCC field. A scanned SSCC is checked against the database before focus moves to the EAN
 * field. An entered article code is then looked up for its attributes and for its ordered quantity
 * on the current order. Both lookups first open a TCP connection to the configured address and
 * port, so an unreachable endpoint ends in the error alert before any SQL runs. Two filter
 * predicates match list rows against the search box text.
 */
using System;
using System.Linq;
using System.Net.Sockets;
using LoyaltyCard.Model;
using LoyaltyCard.Klase;
using System.Data.SqlClient;
using System.Data;
using Xamarin.CommunityToolkit.Extensions;
using Xamarin.Forms;
using Plugin.FirebasePushNotification;
using static System.Net.Mime.MediaTypeNames;

namespace LoyaltyCard.Ulazi
{
    public partial class UlaziStavke : TabbedPage
    {
        /// <summary>
        /// Focus on txtsscc is set last, so the cursor starts in the SSCC field once Ucitaj has
        /// returned.
        /// </summary>
        protected override async void OnAppearing()
        {
            try
            {
                base.OnAppearing();
                Ucitaj();
                txtsscc.Focus();
            }
            catch (Exception ex)
            {
                throw;
            }
        }

        /// <summary>
        /// Returns true when the search text occurs in the article code, the SSCC or the barcode,
        /// compared case-sensitively as string.Contains does. For example, search "123" matches
        /// barcode "3871234".
        /// </summary>
        private bool Filtriraj(UlaziStavkeModel a)
        {
            return a.SifraArtikla.Contains(txtpretraga.Text) || a.SSCC.Contains(txtpretraga.Text) || a.Barkod.Contains(txtpretraga.Text);
        }

        /// <summary>
        /// A narrower match for difference rows: only the article code is compared with the search
        /// text.
        /// </summary>
        private bool Filtriraj_2(UlazStavkeRazlikeModel a)
        {
            return a.SifraArtikla.Contains(txtpretraga.Text);
        }

        private async void DohvatiArtikal(object sender, EventArgs e)
        {
            try
            {
                using var client = new TcpClient(ParametriTMP.IpAdresa, Convert.ToInt32(ParametriTMP.Port));               
                // The typed code is kept in unesenartikal before txtean is overwritten with the
                // database id below.
                unesenartikal = txtean.Text;
                using var cn = Konekcije.getSqlServer_Konektor();
                cn.Open();
                DataTable dt = new DataTable();
                SqlCommand cmd = new SqlCommand("sp_GetArtikalAtributi", cn);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.AddWithValue("@SifraArtikla", txtean.Text);
                SqlDataAdapter da = new SqlDataAdapter(cmd);
                da.Fill(dt);
                // Zero rows means the code is unknown. With several rows, each pass overwrites the
                // fields, so the last row's values remain.
                if (dt.Rows.Count != 0)
                {
                    foreach (DataRow row in dt.Rows)
                    {
                        txtean.Text = Convert.ToString(row["idartikal"]);
                        txtnazivartikla.Text = Convert.ToString(row["NazivArtikla"]);
                        txtjmj.Text = Convert.ToString(row["JedinicaMjereId"]);
                        using var cn_2 = Konekcije.getSqlServer_Konektor();
                        cn_2.Open();
                        DataTable dt_2 = new DataTable();
                        SqlCommand cmd_2 = new SqlCommand("sp_AND_Get_ArtikalNarudzba", cn_2);
                        cmd_2.CommandType = CommandType.StoredProcedure;
                        // txtean now holds idartikal from the first query, so the order lookup
                        // uses the database id rather than the raw scanned text.
                        cmd_2.Parameters.AddWithValue("@SifraArtikla", txtean.Text);
                        cmd_2.Parameters.AddWithValue("@BrojDokumenta", ParametriTMP.BrojNarudzbe);
                        SqlDataAdapter da_2 = new SqlDataAdapter(cmd_2);
                        da_2.Fill(dt_2);
                        // If the article is on the order, its ordered quantity is shown and the
                        // entered quantity is reset to 0. If it is not, the warning is shown and
                        // entry still continues, with both fields at 0.
                        if (dt_2.Rows.Count != 0)
                        {
                            foreach (DataRow row_2 in dt_2.Rows)
                            {
                                txtnaruceno.Text = Convert.ToString(row_2["KOLICINA"]);
                                txtkolicina.Text = "0";
                            }
                        }
                        else
                        {
                            await DisplayAlert("Upozorenje!", "Artikal se ne nalazi na narudžbi.", "Ok");
                            txtnaruceno.Text = "0";
                            txtkolicina.Text = "0";
                        }
                    }
                    // Focus moves to the quantity field only when the article exists.
                    txtkolicina.Focus();
                }
                else
                {
                    await DisplayAlert("Greška!", "Artikal ne postoji u bazi.", "Ok");
                }
                client.Close();
            }
            catch (Exception ex)
            {
                // Any failure, including a failed TCP connect or an SQL error, shows the full
                // exception text and ends the handler.
                await DisplayAlert("Greška!", ex.ToString(), "Ok");
                return;
            }
        }

        private async void DohVerifikujSSCC(object sender, EventArgs e)
        {
            try
            {
                using var client = new TcpClient(ParametriTMP.IpAdresa, Convert.ToInt32(ParametriTMP.Port));
                using SqlConnection con = Konekcije.getSqlServer_Konektor();
                con.Open();
                DataTable dt = new DataTable();
                SqlCommand cmd = new SqlCommand("sp_GetPostojiSSCC", con);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.AddWithValue("@SSCC", txtsscc.Text);
                SqlDataAdapter da = new SqlDataAdapter(cmd);
                da.Fill(dt);
                // Any returned row means this SSCC is already recorded, so focus stays on it for a
                // new scan. Otherwise entry moves on to the EAN field.
                if (dt.Rows.Count != 0)
                {
                    await DisplayAlert("Greška!", "SSCC već postoji u bazi.", "Ok");
                    txtsscc.Focus();
                }
                else
                {
                    txtean.Focus();
                }
            }
            catch (Exception ex)
            {
                await DisplayAlert("Greška!", ex.ToString(), "Ok");
                return;
            }            
        }
    }
}
