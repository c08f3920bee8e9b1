/*
 * Three button handlers on a tabbed page. Each asks for confirmation, opens a TCP client to the
 * address and port in ParametriTMP, opens a SQL Server connection, and calls a stored procedure
 * keyed by ParametriTMP.BrojTmpDokumenta. Pauza_Clicked and Dan_Clicked both call
 * sp_AND_Clo_UlazZaglavlje on the document header and differ only in @TipTr.
 * BtnPospremiStavku_Clicked posts one line item from the entry fields to sp_AND_Add_UlazStavka.
 * Every call reads back an integer status (@Informacija) and a message (@Poruka): a nonzero status
 * is shown as an error, and zero with a message counts as success. The status is also stored in
 * the class field uredno, while ispravi and unesenartikal, set elsewhere in the class, feed the
 * item call.
 */
using System;
using System.Net.Sockets;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;


namespace LoyaltyCard.Ulazi
{
    public partial class UlaziStavke : TabbedPage
    {
        private async void Pauza_Clicked(object sender, EventArgs e)
        {
            try
            {
                // DisplayAlert returns true only for "Da"; choosing "Ne" skips all work and leaves
                // uredno unchanged.
                if (await DisplayAlert("Pitanje !", "Želite li pauzirati dokument ?", "Da", "Ne"))
                {
                    // The TCP connection is opened before the database work and closed when the
                    // handler ends; if it cannot be opened, the exception skips the procedure call
                    // entirely, so it acts as a reachability check on the configured address and
                    // port.
                    using TcpClient socketForServer = new TcpClient(LoyaltyCard.Klase.ParametriTMP.IpAdresa, Convert.ToInt32(LoyaltyCard.Klase.ParametriTMP.Port));

                    using System.Data.SqlClient.SqlConnection sqlServerConn = LoyaltyCard.Klase.Konekcije.getSqlServer_Konektor();
                    // The connection from getSqlServer_Konektor is disposed by the using
                    // declaration when the enclosing if block ends, which comes after the awaited
                    // alerts and the page pop below.
                    sqlServerConn.Open();

                    System.Data.SqlClient.SqlCommand podesi_pozivArtikla = new System.Data.SqlClient.SqlCommand("sp_AND_Clo_UlazZaglavlje", sqlServerConn);
                    podesi_pozivArtikla.CommandType = System.Data.CommandType.StoredProcedure;

                    // The procedure receives the document number from shared static state, so
                    // ParametriTMP.BrojTmpDokumenta must already be set before this button is
                    // used.
                    podesi_pozivArtikla.Parameters.Add("@BrojDokumenta", System.Data.SqlDbType.NVarChar, 150).Value = LoyaltyCard.Klase.ParametriTMP.BrojTmpDokumenta;
                    // A SqlParameter whose Value is null is treated as not supplied, so a missing
                    // note is sent as an empty string instead.
                    podesi_pozivArtikla.Parameters.Add("@Napomena", System.Data.SqlDbType.NVarChar, 150).Value = (LoyaltyCard.Klase.ParametriTMP.Napomena == null ? "" : LoyaltyCard.Klase.ParametriTMP.Napomena);
                    podesi_pozivArtikla.Parameters.Add("@TipTr", System.Data.SqlDbType.NVarChar, 150).Value = "1";

                    // @Poruka returns a message of up to 255 characters and @Informacija an
                    // integer status; both are read only after ExecuteNonQuery returns.
                    System.Data.SqlClient.SqlParameter pdpporuka = podesi_pozivArtikla.Parameters.Add("@Poruka", System.Data.SqlDbType.NVarChar, 255);
                    pdpporuka.Direction = System.Data.ParameterDirection.Output;
                    System.Data.SqlClient.SqlParameter pdpInformacija = podesi_pozivArtikla.Parameters.Add("@Informacija", System.Data.SqlDbType.Int);
                    pdpInformacija.Direction = System.Data.ParameterDirection.Output;

                    podesi_pozivArtikla.ExecuteNonQuery();
                    // uredno keeps the latest status for other code in the class; for example, a
                    // status of 3 stores 3 and shows @Poruka as an error. If the procedure leaves
                    // @Informacija unset, its value is DBNull, Convert.ToInt32 throws, and the
                    // catch below reports it.
                    uredno = Convert.ToInt32(pdpInformacija.Value);
                    if (Convert.ToInt32(pdpInformacija.Value) != 0)
                    {
                        await DisplayAlert("Greška!", pdpporuka.Value.ToString(), "Ok");
                    }
                    else
                    {

                        // DBNull.ToString() yields "", so an unset message counts as empty. Status
                        // 0 with no message shows nothing and leaves the page open.
                        if (pdpporuka.Value.ToString() != "")
                        {
                            await DisplayAlert("Info...", pdpporuka.Value.ToString(), "Ok");
                            await Application.Current.MainPage.Navigation.PopAsync();
                        }
                    }
                    // Close runs only on the path without exceptions; the using declaration still
                    // releases the client when an exception leaves the block.
                    socketForServer.Close();
                }

            }
            catch (Exception ex)
            {
                // ex.ToString() shows the exception type, message and stack trace. This one catch
                // covers socket, connection, procedure, conversion and navigation failures alike.
                await DisplayAlert("Greška!", ex.ToString(), "Ok");
            }
        }

        private async void Dan_Clicked(object sender, EventArgs e)
        {
            try
            {
                if (await DisplayAlert("Pitanje !", "Želite li zaključiti dokument ?", "Da", "Ne"))
                {
                    using TcpClient socketForServer = new TcpClient(LoyaltyCard.Klase.ParametriTMP.IpAdresa, Convert.ToInt32(LoyaltyCard.Klase.ParametriTMP.Port));

                    using System.Data.SqlClient.SqlConnection sqlServerConn = LoyaltyCard.Klase.Konekcije.getSqlServer_Konektor();
                    sqlServerConn.Open();

                    System.Data.SqlClient.SqlCommand podesi_pozivArtikla = new System.Data.SqlClient.SqlCommand("sp_AND_Clo_UlazZaglavlje", sqlServerConn);
                    podesi_pozivArtikla.CommandType = System.Data.CommandType.StoredProcedure;

                    podesi_pozivArtikla.Parameters.Add("@BrojDokumenta", System.Data.SqlDbType.NVarChar, 150).Value = LoyaltyCard.Klase.ParametriTMP.BrojTmpDokumenta;
                    podesi_pozivArtikla.Parameters.Add("@Napomena", System.Data.SqlDbType.NVarChar, 150).Value = (LoyaltyCard.Klase.ParametriTMP.Napomena == null ? "" : LoyaltyCard.Klase.ParametriTMP.Napomena);
                    // The only parameter that differs from Pauza_Clicked; the procedure tells the
                    // two header actions apart by this string.
                    podesi_pozivArtikla.Parameters.Add("@TipTr", System.Data.SqlDbType.NVarChar, 150).Value = "2";

                    System.Data.SqlClient.SqlParameter pdpporuka = podesi_pozivArtikla.Parameters.Add("@Poruka", System.Data.SqlDbType.NVarChar, 255);
                    pdpporuka.Direction = System.Data.ParameterDirection.Output;
                    System.Data.SqlClient.SqlParameter pdpInformacija = podesi_pozivArtikla.Parameters.Add("@Informacija", System.Data.SqlDbType.Int);
                    pdpInformacija.Direction = System.Data.ParameterDirection.Output;

                    podesi_pozivArtikla.ExecuteNonQuery();
                    uredno = Convert.ToInt32(pdpInformacija.Value);
                    if (Convert.ToInt32(pdpInformacija.Value) != 0)
                    {
                        await DisplayAlert("Greška!", pdpporuka.Value.ToString(), "Ok");
                    }
                    else
                    {

                        if (pdpporuka.Value.ToString() != "")
                        {
                            await DisplayAlert("Info...", pdpporuka.Value.ToString(), "Ok");
                            // The navigation comes from Application.Current.MainPage, not from
                            // this page, so the page removed is whatever sits on top of that
                            // stack.
                            await Application.Current.MainPage.Navigation.PopAsync();
                        }
                    }
                    socketForServer.Close();
                }

            }
            catch (Exception ex)
            {
                await DisplayAlert("Greška!", ex.ToString(), "Ok");
            }
        }

        /// <summary>
        /// Posts one line item (SSCC, EAN, quantity, ordered quantity, note) to
        /// sp_AND_Add_UlazStavka. A quantity that differs from the ordered one needs an extra
        /// confirmation; an equal quantity is posted directly with the same parameters. Unless the
        /// user declines or the outer catch fires, it then resets ispravi and re-enables the SSCC
        /// and EAN fields.
        /// </summary>
        private async void BtnPospremiStavku_Clicked(object sender, EventArgs e)
        {
            try
            {
                //Confirmation
                if ((txtsscc.Text != "" && txtean.Text != "" && txtkolicina.Text != ""))
                {
                    // Only SSCC, EAN and quantity are checked for "" above, yet txtnaruceno is
                    // parsed here too. An empty or non-numeric ordered quantity throws
                    // FormatException into the outer catch. For example, 10 entered against 12
                    // ordered triggers the warning, while 10 against 10 goes straight to the post.
                    if (Convert.ToDouble(txtkolicina.Text) != Convert.ToDouble(txtnaruceno.Text))
                    {
                        if (!await DisplayAlert("Upozorenje !", "Unesena količina se razlikuje od naručene.\nŽelite li nastaviti sa unosom ?", "Da", "Ne"))
                        {
                            // Returning here skips the reset at the end, so ispravi keeps its
                            // value and txtean and txtsscc stay enabled or disabled as they were.
                            return;
                        }
                        try
                        {
                            using TcpClient socketForServer = new TcpClient(LoyaltyCard.Klase.ParametriTMP.IpAdresa, Convert.ToInt32(LoyaltyCard.Klase.ParametriTMP.Port));

                            using System.Data.SqlClient.SqlConnection sqlServerConn = LoyaltyCard.Klase.Konekcije.getSqlServer_Konektor();
                            sqlServerConn.Open();

                            // Each branch opens its own TCP client and connection; nothing is
                            // reused from the header handlers.
                            System.Data.SqlClient.SqlCommand SqlCommand = new System.Data.SqlClient.SqlCommand("sp_AND_Add_UlazStavka", sqlServerConn);
                            SqlCommand.CommandType = System.Data.CommandType.StoredProcedure;

                            // @UlazID receives the same document number that the header handlers
                            // send as @BrojDokumenta.
                            SqlCommand.Parameters.Add("@UlazID", System.Data.SqlDbType.NVarChar, 150).Value = LoyaltyCard.Klase.ParametriTMP.BrojTmpDokumenta;
                            SqlCommand.Parameters.Add("@SSCCID", System.Data.SqlDbType.NVarChar, 150).Value = txtsscc.Text;
                            SqlCommand.Parameters.Add("@SkladisteID", System.Data.SqlDbType.NVarChar, 150).Value = LoyaltyCard.Klase.ParametriTMP.SkladisteId;
                            SqlCommand.Parameters.Add("@ArtikalID", System.Data.SqlDbType.NVarChar, 150).Value = txtean.Text;
                            // The quantities are parsed again with Convert.ToDecimal rather than
                            // reusing the doubles from the comparison; both parse strings using
                            // the current culture.
                            SqlCommand.Parameters.Add("@Kolicina", System.Data.SqlDbType.Decimal, 18).Value = Convert.ToDecimal(txtkolicina.Text);
                            SqlCommand.Parameters.Add("@KolicinaNar", System.Data.SqlDbType.Decimal, 18).Value = Convert.ToDecimal(txtnaruceno.Text);
                            // unesenartikal, when non-null, is sent as @ARTIKALUNOS; otherwise the
                            // EAN text goes into both @ArtikalID and @ARTIKALUNOS.
                            SqlCommand.Parameters.Add("@ARTIKALUNOS", System.Data.SqlDbType.NVarChar, 150).Value = (unesenartikal == null ? txtean.Text : unesenartikal);
                            // ispravi is sent as @Tip and then reset to 0 at the end of the
                            // handler, so a value set before this click applies to this post only.
                            SqlCommand.Parameters.Add("@Tip", System.Data.SqlDbType.Int).Value = ispravi;
                            SqlCommand.Parameters.Add("@NAPOMENA", System.Data.SqlDbType.NVarChar, 250).Value = (txtNapomena.Text == null ? "" : txtNapomena.Text);

                            System.Data.SqlClient.SqlParameter pdpporuka = SqlCommand.Parameters.Add("@Poruka", System.Data.SqlDbType.NVarChar, 255);
                            pdpporuka.Direction = System.Data.ParameterDirection.Output;
                            System.Data.SqlClient.SqlParameter pdpInformacija = SqlCommand.Parameters.Add("@Informacija", System.Data.SqlDbType.Int);
                            pdpInformacija.Direction = System.Data.ParameterDirection.Output;

                            SqlCommand.ExecuteNonQuery();
                            // Same status handling as the header handlers: uredno takes the
                            // status, and a nonzero value shows @Poruka as an error while keeping
                            // all input.
                            uredno = Convert.ToInt32(pdpInformacija.Value);
                            if (Convert.ToInt32(pdpInformacija.Value) != 0)
                            {
                                await DisplayAlert("Greška!", pdpporuka.Value.ToString(), "Ok");
                            }
                            else
                            {
                                // The fields are cleared and focus returns to SSCC only on status
                                // 0 with a non-empty message. With status 0 and an empty message,
                                // the input stays on screen and no alert is shown.
                                if (pdpporuka.Value.ToString() != "")
                                {
                                    txtsscc.Text = "";
                                    txtean.Text = "";
                                    txtnazivartikla.Text = "";
                                    txtjmj.Text = "";
                                    txtkolicina.Text = "";
                                    txtnaruceno.Text = "";
                                    txtNapomena.Text = "";
                                    txtsscc.Focus();
                                }
                            }

                            socketForServer.Close();

                        }
                        catch (Exception ex)
                        {
                            // This inner catch shows the failure and then lets execution continue
                            // to the reset at the end of the outer try.
                            await DisplayAlert("Greška!", ex.ToString(), "Ok");
                        }
                    }
                    else
                    {
                        if (Convert.ToDouble(txtkolicina.Text) == Convert.ToDouble(txtnaruceno.Text))
                        {
                            try
                            {
                                using TcpClient socketForServer = new TcpClient(LoyaltyCard.Klase.ParametriTMP.IpAdresa, Convert.ToInt32(LoyaltyCard.Klase.ParametriTMP.Port));

                                using System.Data.SqlClient.SqlConnection sqlServerConn = LoyaltyCard.Klase.Konekcije.getSqlServer_Konektor();
                                sqlServerConn.Open();

                                System.Data.SqlClient.SqlCommand SqlCommand = new System.Data.SqlClient.SqlCommand("sp_AND_Add_UlazStavka", sqlServerConn);
                                SqlCommand.CommandType = System.Data.CommandType.StoredProcedure;

                                SqlCommand.Parameters.Add("@UlazID", System.Data.SqlDbType.NVarChar, 150).Value = LoyaltyCard.Klase.ParametriTMP.BrojTmpDokumenta;
                                SqlCommand.Parameters.Add("@SSCCID", System.Data.SqlDbType.NVarChar, 150).Value = txtsscc.Text;
                                SqlCommand.Parameters.Add("@SkladisteID", System.Data.SqlDbType.NVarChar, 150).Value = LoyaltyCard.Klase.ParametriTMP.SkladisteId;
                                SqlCommand.Parameters.Add("@ArtikalID", System.Data.SqlDbType.NVarChar, 150).Value = txtean.Text;
                                SqlCommand.Parameters.Add("@Kolicina", System.Data.SqlDbType.Decimal, 18).Value = Convert.ToDecimal(txtkolicina.Text);
                                SqlCommand.Parameters.Add("@KolicinaNar", System.Data.SqlDbType.Decimal, 18).Value = Convert.ToDecimal(txtnaruceno.Text);
                                SqlCommand.Parameters.Add("@ARTIKALUNOS", System.Data.SqlDbType.NVarChar, 150).Value = (unesenartikal == null ? txtean.Text : unesenartikal);
                                SqlCommand.Parameters.Add("@Tip", System.Data.SqlDbType.Int).Value = ispravi;
                                SqlCommand.Parameters.Add("@NAPOMENA", System.Data.SqlDbType.NVarChar, 250).Value = (txtNapomena.Text == null ? "" : txtNapomena.Text);

                                System.Data.SqlClient.SqlParameter pdpporuka = SqlCommand.Parameters.Add("@Poruka", System.Data.SqlDbType.NVarChar, 255);
                                pdpporuka.Direction = System.Data.ParameterDirection.Output;
                                System.Data.SqlClient.SqlParameter pdpInformacija = SqlCommand.Parameters.Add("@Informacija", System.Data.SqlDbType.Int);
                                pdpInformacija.Direction = System.Data.ParameterDirection.Output;

                                SqlCommand.ExecuteNonQuery();
                                // Identical parameters and outcome handling to the mismatch
                                // branch; the branches differ only in the confirmation that came
                                // before.
                                uredno = Convert.ToInt32(pdpInformacija.Value);
                                if (Convert.ToInt32(pdpInformacija.Value) != 0)
                                {
                                    await DisplayAlert("Greška!", pdpporuka.Value.ToString(), "Ok");
                                }
                                else
                                {
                                    if (pdpporuka.Value.ToString() != "")
                                    {
                                        txtsscc.Text = "";
                                        txtean.Text = "";
                                        txtnazivartikla.Text = "";
                                        txtjmj.Text = "";
                                        txtkolicina.Text = "";
                                        txtnaruceno.Text = "";
                                        txtNapomena.Text = "";
                                        txtsscc.Focus();
                                    }
                                }

                                socketForServer.Close();

                            }
                            catch (Exception ex)
                            {
                                await DisplayAlert("Greška!", ex.ToString(), "Ok");
                            }
                        }
                    }
                }

                // Runs after either branch, including after an inner catch and when a required
                // field was empty. It returns the entry mode to 0 and reopens the SSCC and EAN
                // fields for the next scan.
                ispravi = 0;
                txtean.IsEnabled = true;
                txtsscc.IsEnabled = true;
                txtsscc.Focus();
            }
            catch (Exception ex)
            {
                // Reached mainly through the quantity parsing or a failed prompt; arriving here
                // skips the reset above, leaving ispravi and the field states as they were.
                await DisplayAlert("Greška!", ex.ToString(), "Ok");
            }
        }
    }
}
