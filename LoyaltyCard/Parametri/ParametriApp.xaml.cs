/*
 * Edits the app's connection parameters: store ID, IP address, port, database, user name and
 * password. When the page appears, the first stored tbl_Parametri record from App.MyDB fills the
 * six entries. Saving checks that every entry is filled and adds a new record through
 * DodajParametar. Only when that call succeeds are the values copied into ParametriTMP and the
 * page popped. Parameters can also be deleted as a whole, and each entry's Completed handler moves
 * focus to the next entry.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using LoyaltyCard.Klase;
using LoyaltyCard.Model;
namespace LoyaltyCard.Parametri
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class ParametriApp : ContentPage
	{
		public ParametriApp()
		{
			InitializeComponent();
		
		}
		protected override void OnAppearing()
		{
			base.OnAppearing();
			// ucitajParametre is async void, so it returns at its first await and the entries may
			// be filled after this focus call.
			ucitajParametre();
			txtskladiste.Focus();
		}
		private async void ucitajParametre()
		{
			try
			{

				var brojZapisa = new List<tbl_Parametri> ();
				brojZapisa = await App.MyDB.getParametri();
				// Only the first record is shown. An empty list leaves the entries blank and
				// prompts the user.
				if(brojZapisa.Count>0)
				{
					txtskladiste.Text = brojZapisa[0].SkladisteId.ToString();
					// A null stored value makes ToString throw, and the catch below shows it as an
					// alert.
					txtipadresa.Text = brojZapisa[0].IpAdresa.ToString();
					txtport.Text = brojZapisa[0].Port.ToString();
					txtbaza.Text = brojZapisa[0].Baza.ToString();
					txtbazaun.Text = brojZapisa[0].UserName.ToString();
					txtbazapwd.Text = brojZapisa[0].Password.ToString();
				}
				else
				{
					await DisplayAlert("Greška", "Parametri nisu podešeni !\n Molimo podesite parametre.", "Zatvori");
				}
			}
			catch (Exception b)
			{
				await DisplayAlert("Greška", b.Message.ToString(), "Zatvori");
			}
		}
		private async void ToolbarItem_Clicked(object sender, EventArgs e)
		{
			// IsNullOrEmpty lets whitespace-only values through; only empty or null entries block
			// the save.
			if (string.IsNullOrEmpty(txtskladiste.Text) || string.IsNullOrEmpty(txtipadresa.Text) ||
								string.IsNullOrEmpty(txtport.Text) || string.IsNullOrEmpty(txtbaza.Text)
								|| string.IsNullOrEmpty(txtbazaun.Text) || string.IsNullOrEmpty(txtbazapwd.Text))
			{
				await DisplayAlert("Greška !", "Sva polja moraju biti popunjena !", "Zatvori");
				txtskladiste.Focus();
			}
			else
			{
				// The success alert and PopAsync run only once the save has succeeded; a failed
				// save shows its error and keeps the page open.
				if (await Azuriraj())
				{
					await DisplayAlert("Info", "Parametri su uspješno spašeni !", "Zatvori");
					await Navigation.PopAsync();
				}
			}
		}
		private void podesiparametre()
		{
			try
			{
				ParametriTMP.SkladisteId = txtskladiste.Text;
				ParametriTMP.Baza = txtbaza.Text;
				ParametriTMP.Port = txtport.Text;
				ParametriTMP.UserName = txtbazaun.Text;
				ParametriTMP.Password = txtbazapwd.Text;
				ParametriTMP.IpAdresa = txtipadresa.Text;
			}
			catch (Exception)
			{
				throw;
			}
		}

		private async System.Threading.Tasks.Task<bool> Azuriraj()
		{
			try
			{
				// The returned value is discarded, so only an exception counts as a failed save.
				_ = await App.MyDB.DodajParametar(new tbl_Parametri()
				{
					SkladisteId = txtskladiste.Text,
					IpAdresa = txtipadresa.Text,
					Port = txtport.Text,
					Baza = txtbaza.Text,
					UserName = txtbazaun.Text,
					Password = txtbazapwd.Text
				});
				// ParametriTMP is updated only after the database call returns without throwing.
				podesiparametre();
				return true;
			}
			catch (Exception bb)
			{
				await DisplayAlert("Greška", bb.Message.ToString(), "Zatvori");
				return false;
			}

		}

		/// <summary>
		/// The Completed handlers chain focus in form order: store, IP address, port, database,
		/// user name, password.
		/// </summary>
		private void txtskladiste_Completed(object sender, EventArgs e)
		{
			txtipadresa.Focus();
		}

		private void txtipadresa_Completed(object sender, EventArgs e)
		{
			txtport.Focus();
		}

		private void txtport_Completed(object sender, EventArgs e)
		{
			txtbaza.Focus();
		}

		private void txtbaza_Completed(object sender, EventArgs e)
		{
			txtbazaun.Focus();
		}

		private void txtbazaun_Completed(object sender, EventArgs e)
		{
			txtbazapwd.Focus();
		}

		private void txtbazapwd_Completed(object sender, EventArgs e)
		{
			txtbazapwd.Focus();
		}

		private async void ToolbarItem_Clicked_1(object sender, EventArgs e)
		{
			try
			{

				Device.BeginInvokeOnMainThread(async () =>
				{
					// Only an answer of "Yes" starts the delete.
					bool answer = await DisplayAlert("Pitanje", "Želite li obrisati parametre ?", "Yes", "No");
					if (answer == true)
					{
						ObrisiSve();
					}
				});
			}
			catch (Exception nn)
			{
				await DisplayAlert("Greška.", nn.Message.ToString(), "OK");
				return;
			}
		}

		private void btnbrisi_Clicked(object sender, EventArgs e)
		{
			// This button deletes at once, with no confirmation dialog.
			ObrisiSve();
		}

		/// <summary>
		/// Callers do not wait for this method, so any error is shown here as an alert.
		/// </summary>
		private async void ObrisiSve()
		{
			try
			{
					await App.MyDB.DeleteAllItems<tbl_Parametri>();	
			}
			catch (Exception aa)
			{
				await DisplayAlert("Greška", aa.Message.ToString(), "Zatvori");
			}
		}
	}
}
