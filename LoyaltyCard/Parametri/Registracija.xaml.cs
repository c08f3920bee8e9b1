/*
 * Registration page that only loads its XAML; its appearing override calls the base method and its
 * handlers have empty bodies.
 */
using System;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using LoyaltyCard.Klase;

namespace LoyaltyCard.Parametri
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class Registracija : ContentPage
	{
		public Registracija()
		{
			InitializeComponent();
		
		}
		protected override void OnAppearing()
		{
			base.OnAppearing();
		}

		private void ucitajImei()
		{
		}

		private void ToolbarItem_Clicked(object sender, EventArgs e)
		{
		}

	

		private void ToolbarItem_Clicked_1(object sender, EventArgs e)
		{
			
		}

		private async void txtimei_Completed(object sender, EventArgs e)
		{
		}
	}
}
