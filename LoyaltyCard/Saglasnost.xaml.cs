/*
 * Page built from compiled XAML whose button handler closes it by removing it from the navigation
 * stack.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using DevExpress.XamarinForms.Editors;

namespace LoyaltyCard
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Saglasnost : ContentPage
    {
        
        public Saglasnost()
        {
            InitializeComponent();
        }

        async void btnotkazi_Clicked(object sender, EventArgs e)
        {
            // Pops this page so the previous page on the stack becomes visible again.
            await Navigation.PopAsync();
        }
    }
}
