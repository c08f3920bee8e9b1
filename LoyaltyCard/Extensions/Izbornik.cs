/*
 * Builds a scrolling menu page of bordered buttons, one for each destination page, all made by the
 * same helper in the order listed. The constructor hands each label and a page factory to Dodaj,
 * which creates the button, wires its tap to push a freshly built page onto this page's navigation
 * stack, and appends it to the shared StackLayout. That layout is the only state the tiles share.
 */
using System;
using LoyaltyCard.Extensions;
using Xamarin.Forms;

namespace LoyaltyCard.Extensions
{
    /// <summary>
    /// Start page of a signed-in user: one tile for each module menu and for each page that is
    /// opened from nowhere else.
    /// </summary>
    public class Izbornik : ContentPage
    {
        public Izbornik()
        {
            Title = "Izbornik";
            BackgroundColor = Color.FromHex("#E5FFCC");
            // Tiles appear top to bottom in the order of the Dodaj calls below, with 5 units
            // between them and 10 around the edge.
            var stavke = new StackLayout { VerticalOptions = LayoutOptions.Start, Spacing = 5, Padding = 10 };
            Dodaj(stavke, "ULAZI", () => new UlazGlavna());
            Dodaj(stavke, "IZLAZI", () => new Izlazi.IzlazGlavna());
            Dodaj(stavke, "SKENER", () => new Izlazi.IzlaziPriprema());
            Dodaj(stavke, "INVENTURA", () => new Inventura.InventureGlavna());
            Dodaj(stavke, "SKLADIŠTENJE", () => new Skladistenje.SkladistenjeGlavna());
            Dodaj(stavke, "PRENOSI", () => new Prenos.PrenosGlavna());
            Dodaj(stavke, "SISTEM", () => new Sistem.SistemGlavna());
            Dodaj(stavke, "TEST KONEKCIJE", () => new MainPage());
            Dodaj(stavke, "KARTICA 1", () => new Glavna_1());
            Dodaj(stavke, "KARTICA 2", () => new Glavna_2());
            Dodaj(stavke, "TEST", () => new Test1());
            Dodaj(stavke, "REGISTRACIJA", () => new Registracija_1());
            Dodaj(stavke, "SAGLASNOST", () => new Saglasnost());
            Dodaj(stavke, "UNOS PROMETA", () => new UnosPrometa());
            Dodaj(stavke, "REGISTRACIJA UREĐAJA", () => new Parametri.Registracija());
            // Wrapping in a ScrollView lets all fifteen tiles, each asking for 70 units of height,
            // be reached on short screens.
            Content = new ScrollView { Content = stavke };
        }

        /// <summary>
        /// Each tap pushes a new page instance, as the module menus do.
        /// </summary>
        void Dodaj(StackLayout stavke, string naziv, Func<Page> stranica)
        {
            var dugme = new Button
            {
                Text = naziv,
                Padding = 10,
                BackgroundColor = Color.Transparent,
                BorderColor = Color.Black,
                FontSize = 16,
                FontAttributes = FontAttributes.Bold,
                BorderWidth = 1.5,
                CornerRadius = 15,
                HeightRequest = 70
            };
            // The factory runs inside the handler, so no destination page is built until its tile
            // is tapped.
            dugme.Clicked += async (sender, e) => await Navigation.PushAsync(stranica());
            stavke.Children.Add(dugme);
        }
    }
}
