/*
 * Shows one loyalty card across three tabs: the card as a barcode, promotional products from a web
 * shop endpoint, and the card's point balance and purchase history from SQL Server stored
 * procedures. Everything is keyed on the shared card number in ParametriTMP.BrojKartice. The
 * constructor starts both loads, and the purchases tab reloads balance and history every time it
 * is selected. Each loader shows a loading dialog and hides it on every exit path, including
 * failures.
 */
using System;
using System.Net.Http;
using System.Threading.Tasks;
using LoyaltyCard.Klase;
using LoyaltyCard.Model;
using Acr.UserDialogs;
using Newtonsoft.Json;
using System.Collections.Generic;
using ZXing.Common;
using System.Data.SqlClient;
using System.Data;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace LoyaltyCard
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class Glavna_2 : TabbedPage
	{
		/// <summary>
		/// Both loads are started without awaiting, so the constructor returns before any data
		/// arrives and the views fill in later.
		/// </summary>
		public Glavna_2()
		{
			InitializeComponent();
			// An empty or null card number leaves the barcode view with no value instead of
			// encoding an empty string.
			if (string.IsNullOrEmpty(ParametriTMP.BrojKartice))
			{
				txtbarkod.BarcodeValue = null;
			}
			else
			{
				txtbarkod.BarcodeValue = ParametriTMP.BrojKartice;
			}
			GetAkcije();
			napunistanje(ParametriTMP.BrojKartice);
		}

		/// <summary>
		/// Fetches promotion products as JSON and binds them to ProductsCollectionView. An empty
		/// body or invalid JSON returns an empty list and leaves ItemsSource unchanged; a
		/// non-success status returns the initial empty list the same way; any other exception is
		/// rethrown after the dialog is hidden.
		/// </summary>
		public async Task<List<AkcijaProduct>> GetAkcije()
		{
			try
			{
				UserDialogs.Instance.ShowLoading("Prikupljam podatke.\nMolim pričekajte.");
				await Task.Delay(300);
				List<AkcijaProduct> _list = new List<AkcijaProduct>();
				HttpClient _client = new HttpClient()
				{
					BaseAddress = new Uri("https://shop.example/wp-json/store/v3/akcija-products"),
				};

				HttpResponseMessage response = await _client.GetAsync(_client.BaseAddress);
				if (response.IsSuccessStatusCode)
				{
					var content = await response.Content.ReadAsStringAsync();
					if (string.IsNullOrEmpty(content))
					{
						UserDialogs.Instance.HideLoading();
						return new List<AkcijaProduct>();
					}

					try
					{
						_list = JsonConvert.DeserializeObject<List<AkcijaProduct>>(content);
					}
					catch (JsonException)
					{
						UserDialogs.Instance.HideLoading();
						return new List<AkcijaProduct>();
					}

					if (_list != null)
					{
						foreach (AkcijaProduct _item in _list)
						{
							if (_item != null)
							{
								// HTML is stripped before the length check so the limit counts
								// visible text. Example: a 300-character description becomes its
								// first 213 characters plus "...", 216 in all.
								_item.ShortDescription = Funkcije.RemoveHtmlTags(_item.ShortDescription);
								if (_item.ShortDescription.Length > 215)
								{
									_item.ShortDescription = _item.ShortDescription.Substring(0, 213) + "...";
								}
							}
						}
						// An empty list clears the view by binding null rather than an empty
						// collection.
						if (_list.Count > 0)
						{
							ProductsCollectionView.ItemsSource = _list;
						}
						else
						{
							ProductsCollectionView.ItemsSource = null;
						}
					}
				}
				UserDialogs.Instance.HideLoading();

				return await Task.FromResult(_list);
			}
			catch (Exception)
			{
				UserDialogs.Instance.HideLoading();
				throw;
			}
		}
        /// <summary>
        /// True while the barcode view shows a QR code; TapGestureRecognizer_Tapped flips it
        /// between QR and CODE_128.
        /// </summary>
        private bool isQRCode = true;
		protected override async void OnAppearing()
		{
			try
			{
				base.OnAppearing();
				NavigationPage.SetHasBackButton(this, false);

                // When the shared marker field holds this value, the page opens on the purchases
                // tab. The field is then cleared, so the jump happens only once.
                if (ParametriTMP.BrojTmpDokumenta == "aaa")
                {
					CurrentPage = Children[2];
					ParametriTMP.BrojTmpDokumenta = null;
				}
			}
			catch (Exception)
			{
				throw;
			}
		}

        /// <summary>
        /// Updates the header title for the selected tab. Selecting the third tab runs the balance
        /// query and then the history query one after the other, each with its own loading dialog.
        /// </summary>
        protected override async void OnCurrentPageChanged()
		{
			if (CurrentPage == Children[0])
			{
				tabnaslov.Title = "Kartica";
			}
			else if (CurrentPage == Children[1])
			{
				tabnaslov.Title = "Akcija";
			}
			else if (CurrentPage == Children[2])
			{
				tabnaslov.Title = "Kupovine";
				await napunistanje(ParametriTMP.BrojKartice);
				PrometCollectionView.ItemsSource = await napunistanjeanalitika(ParametriTMP.BrojKartice);
			}

			base.OnCurrentPageChanged();
		}

		public async Task<List<StanjeModel>> napunistanje(string brkart)
		{
			try
			{
				UserDialogs.Instance.ShowLoading("Prikupljam podatke.\nMolim pričekajte.");
				await Task.Delay(300);
				using SqlConnection con = Konekcije.getSqlServer_Konektor();
				if (con.State == ConnectionState.Closed)
				{
					con.Open();
				}
				SqlCommand cmd = new SqlCommand("sp_GetStanje", con);
				cmd.CommandType = CommandType.StoredProcedure;
				cmd.Parameters.AddWithValue("@BrojKartice", brkart);
				cmd.Parameters.AddWithValue("@Tip", 1);
				DataTable dt = new DataTable();
				SqlDataAdapter sda = new SqlDataAdapter(cmd);
				sda.Fill(dt);
				List<StanjeModel> l1 = new List<StanjeModel>();
				StanjeModel mm;
				// No rows means no balance yet: zero values are shown and a single zero entry for
				// the current card is returned.
				if (dt.Rows.Count == 0)
				{
					mm = new StanjeModel();
					mm.Kartica = ParametriTMP.BrojKartice;
					mm.SkupljeniBodovi = "0";
					mm.IznosSkupljeni = "0.00";
					txtbrojbodova.Text = "Stanje bodova: 0";
					txtiznoskm.Text = "Stanje KM: 0.00";
					lblstanjebodova.Text = "Stanje bodova: 0";
					lblstanjekm.Text = "Stanje KM: 0,00";
					l1.Add(mm);
					UserDialogs.Instance.HideLoading();
					return l1;
				}

				// Every row overwrites the same labels, so with several rows the last row's values
				// are the ones shown.
				foreach (DataRow dr in dt.Rows)
				{
					mm = new StanjeModel();
					mm.Kartica = dr["Kartica"].ToString();
					mm.SkupljeniBodovi = dr["BrojBodova"].ToString();
					mm.IznosSkupljeni = dr["KM"].ToString();
					txtbrojbodova.Text = "Stanje bodova: " + dr["BrojBodova"].ToString();
					txtiznoskm.Text = "Stanje KM: " + dr["KM"].ToString();

					lblstanjebodova.Text = "Stanje bodova: " + dr["BrojBodova"].ToString();
					lblstanjekm.Text = "Stanje KM: " + dr["KM"].ToString();
					l1.Add(mm);
				}
				UserDialogs.Instance.HideLoading();

				return l1;
			}
			catch (Exception ex)
			{
				UserDialogs.Instance.HideLoading();
				return null;
			}
		}

		private void btnstanje_Clicked(object sender, EventArgs e)
		{
			CurrentPage = Children[2];
		}

		private async void btnprofil_Clicked(object sender, EventArgs e)
		{
			await Navigation.PushAsync(new Profil());
		}

		/// <summary>
		/// Returning true always suppresses the default back navigation. The exit prompt runs later
		/// on the main thread, and the main window is closed only when the user answers "Da".
		/// </summary>
		protected override bool OnBackButtonPressed()
		{
			Device.BeginInvokeOnMainThread(async () =>
			{
				var result = await DisplayAlert("Pitanje", "Želite li izaći iz aplikacije ?", "Da", "Ne");
				if (result)
				{
					System.Diagnostics.Process.GetCurrentProcess().CloseMainWindow();
				}
			});
			return true;
		}

		/// <summary>
		/// Calls sp_GetStanjeAnalitika and maps each row to a StanjeAnalitikaModel for the history
		/// list. A date, number or decimal conversion failure on any row drops the whole result and
		/// returns null.
		/// </summary>
		public async Task<List<StanjeAnalitikaModel>> napunistanjeanalitika(string brkart)
		{
			try
			{
				UserDialogs.Instance.ShowLoading("Prikupljam podatke.\nMolim pričekajte.");
				await Task.Delay(300);
				using SqlConnection con = Konekcije.getSqlServer_Konektor();
				if (con.State == ConnectionState.Closed)
				{
					con.Open();
				}
				SqlCommand cmd = new SqlCommand("sp_GetStanjeAnalitika", con);
				cmd.CommandType = CommandType.StoredProcedure;
				cmd.Parameters.AddWithValue("@BrojKartice", brkart);
				DataTable dt = new DataTable();
				SqlDataAdapter sda = new SqlDataAdapter(cmd);
				sda.Fill(dt);
				List<StanjeAnalitikaModel> l1 = new List<StanjeAnalitikaModel>();
				foreach (DataRow dr in dt.Rows)
				{
					StanjeAnalitikaModel mm = new StanjeAnalitikaModel();
					mm.Kartica = dr["Kartica"].ToString();
					// The timestamp is parsed twice from its string form and produces text like
					// "day.month.year. u hour:minute".
					mm.Datum = Convert.ToDateTime(dr["Datum"].ToString()).ToString("dd.MM.yyyy") + ". u " + Convert.ToDateTime(dr["Datum"].ToString()).ToString("HH:mm");

					mm.BrojBodova = Convert.ToInt32(dr["BrojBodova"].ToString());
					mm.Prodavnica = dr["Prodavnica"].ToString();
					mm.KM = Convert.ToDecimal(dr["KM"].ToString());
					mm.Tip = dr["TIP"].ToString();
					// A TIP of "1" gives the letter "K"; any other value, including empty, gives
					// "P".
					mm.SlovnaOznaka = dr["TIP"].ToString() == "1" ? "K" : "P";

					l1.Add(mm);
				}
				UserDialogs.Instance.HideLoading();
				return l1;
			}
			catch (Exception ex)
			{
				UserDialogs.Instance.HideLoading();
				return null;
			}
		}

        /// <summary>
        /// Switches between a 400x300 CODE_128 barcode with margin 5 and a 300x300 QR code. Both
        /// formats encode the same card number and update isQRCode for the next tap.
        /// </summary>
        private void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            if (isQRCode)
            {
                txtbarkod.BarcodeFormat = ZXing.BarcodeFormat.CODE_128;
                isQRCode = !isQRCode; // Toggle the flag
                txtbarkod.BarcodeValue =  ParametriTMP.BrojKartice;
                txtbarkod.WidthRequest = 400;
                txtbarkod.HeightRequest = 300;
                var options = new EncodingOptions
                {
                    Width = 400,
                    Height = 300,
                    Margin = 5
                };
                txtbarkod.BarcodeOptions = options;
                txtbarkod.IsVisible = false;
                txtbarkod.IsVisible = true;
                isQRCode = false;
            }
            else
            {
                txtbarkod.BarcodeFormat = ZXing.BarcodeFormat.QR_CODE;
                txtbarkod.WidthRequest = 300;
                txtbarkod.HeightRequest = 300;
                var options = new EncodingOptions
                {
                    Width = 300,
                    Height = 300,
                };
                txtbarkod.BarcodeOptions = options;
                txtbarkod.IsVisible = false;
                txtbarkod.IsVisible = true;
                isQRCode = true;
            }
        }
    }

   
}
