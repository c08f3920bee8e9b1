/*
 * Shows line items loaded by IzlaziHelper.GetKontrolaStavke for one document, sub-document and
 * SSCC, and filters them as the search box changes. The constructor stores the keys, OnAppearing
 * starts the load, and the full list stays in IzlazistavkeN, so each filter starts from all items
 * rather than the last result.
 */
namespace LoyaltyCard.Izlazi;

using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using LoyaltyCard.Model;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class IzlazKontrolaStavke
{
    private string BrojDokumenta;
    private string BrojPodDokumenta;
    private string SSCC;
    private List<IzlazStavkeModel> IzlazistavkeN;

    public IzlazKontrolaStavke(string brdok, string brpoddok, string _sscc)
    {
        this.InitializeComponent();

        this.BrojDokumenta = brdok;
        this.BrojPodDokumenta = brpoddok;
        this.SSCC = _sscc;
    }

    protected override async void OnAppearing()
    {
        try
        {
            base.OnAppearing();
            // Not awaited, so focus moves to the search box before the items arrive.
            this.NapuniStavke();
            this.txtpretraga.Focus();
        }
        catch (Exception)
        {
            throw;
        }
    }

    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        // A non-string value throws an InvalidCastException here; null passes and yields Green.
        string strValue = (string)value;
        if (!string.IsNullOrEmpty(strValue))
        {
            // Any hyphen gives Red, e.g. "-3"; "3" gives Green.
            if (strValue.Contains("-"))
            {
                return Color.Red;
            }

            return Color.Green;
        }

        return Color.Green;
    }


    async void NapuniStavke()
    {
        try
        {
            this.IzlazistavkeN = await IzlaziHelper.GetKontrolaStavke(this.BrojDokumenta, this.BrojPodDokumenta, this.SSCC, "", "1");
            aa.ItemsSource = this.IzlazistavkeN;
        }
        catch (Exception ex)
        {
            await DisplayAlert("Greška", ex.ToString(), "OK");
        }
    }

    async void txtpretraga_TextChanged(object sender, TextChangedEventArgs e)
    {
        try
        {
            // Case-sensitive substring match on any of three fields; if the list is still null,
            // the exception is shown in the alert below.
            aa.ItemsSource = this.IzlazistavkeN.Where(a => a.SifArt.Contains(txtpretraga.Text) || a.SSCC.Contains(txtpretraga.Text) || a.PrimarniBarKod.Contains(txtpretraga.Text));
            txtpretraga.Focus();
        }
        catch (Exception ex)
        {
            await DisplayAlert("Greška", ex.ToString(), "OK");
        }
    }

    async void txtpretraga_Focused(object sender, FocusEventArgs e)
    {
    }
}
