/*
 * A Xamarin.Forms page that starts with the scanner view hidden and idle and the amount entry
 * showing "0". Pressing the scan button shows that view and starts scanning; the entry focus and
 * completion handlers and both scan result handlers have empty bodies.
 */
using Newtonsoft.Json;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace LoyaltyCard
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class UnosPrometa : ContentPage
    {
        public UnosPrometa()
        {
            // Must run first, because scv, gvscan and txtiznos are created from the XAML here.
            InitializeComponent();
            scv.IsScanning = false;
            gvscan.IsVisible = false;
            txtiznos.Text = "0";
        }

        private void txtbrracuna_Focused(object sender, FocusEventArgs e)
        {
            
        }

        private void txtbrracuna_Completed(object sender, EventArgs e)
        {

        }

        private void txtiznos_Focused(object sender, FocusEventArgs e)
        {

        }

        private void txtiznos_Completed(object sender, EventArgs e)
        {

        }

        private void txtkartica_Focused(object sender, FocusEventArgs e)
        {

        }

        private void txtkartica_Completed(object sender, EventArgs e)
        {

        }

        private void btnscan_Clicked(object sender, EventArgs e)
        {
            // Undoes both settings from the constructor, so scanning only begins once this button
            // is pressed.
            gvscan.IsVisible = true;
            scv.IsScanning = true;
        }
        void scv_OnScanResult(ZXing.Result result)
        {

        }

        void scv_OnScanResult_1(ZXing.Result result)
        {

        }
    }
}
