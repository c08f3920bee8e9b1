/*
 * Builds the display for one item: a grid of five rows and two columns, with a fixed caption on
 * the left and a bound value on the right of each row. The values are bound by property name only,
 * so they stay empty until the grid gets a binding context with properties of those names, and
 * they follow that context from then on.
 */
using Newtonsoft.Json;
using System.Net.Http;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace LoyaltyCard.Ulazi
{
    public partial class UlaziStavke : TabbedPage
    {
        /// <summary>
        /// Static, and it returns a new grid on each call, so every caller gets its own labels and
        /// bindings.
        /// </summary>
        private static Grid CreateStavkaView()
        {
            var grid = new Grid
            {
                Padding = new Thickness(10d),
                RowSpacing = 0d
            };

            // Each row has automatic height, so it grows to fit its tallest label.
            grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            // Both columns size automatically, so the caption column is as wide as its longest
            // caption; the end alignment of the captions then lines them up against the values.
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });

            // Only the first row gets the tinted background, on both its caption and its value.
            var sifraLabel = new Label
            {
                BackgroundColor = Color.AliceBlue,
                Text = "Šifra artikla:",
                HorizontalOptions = LayoutOptions.EndAndExpand
            };
            grid.Children.Add(sifraLabel, 0, 0);

            var sifraValue = new Label
            {
                BackgroundColor = Color.AliceBlue,
                FontAttributes = FontAttributes.Bold
            };
            // If the binding context has no property with this name, the text keeps its default
            // value and no exception is thrown.
            sifraValue.SetBinding(Label.TextProperty, "SifraArtikla");
            grid.Children.Add(sifraValue, 1, 0);

            var nazivLabel = new Label
            {
                Text = "Naziv artikla:",
                HorizontalOptions = LayoutOptions.EndAndExpand
            };
            grid.Children.Add(nazivLabel, 0, 1);

            var nazivValue = new Label
            {
                FontAttributes = FontAttributes.Bold,
                VerticalOptions = LayoutOptions.CenterAndExpand
            };
            nazivValue.SetBinding(Label.TextProperty, "NazivArtikla");
            grid.Children.Add(nazivValue, 1, 1);

            var narucenoLabel = new Label
            {
                Text = "Količina naručeno:",
                HorizontalOptions = LayoutOptions.EndAndExpand
            };
            grid.Children.Add(narucenoLabel, 0, 2);

            var narucenoValue = new Label
            {
                FontAttributes = FontAttributes.Bold
            };
            narucenoValue.SetBinding(Label.TextProperty, "KolicinaNaruceno");
            grid.Children.Add(narucenoValue, 1, 2);

            var zaprimljenoLabel = new Label
            {
                Text = "Količina zaprimljeno:",
                HorizontalOptions = LayoutOptions.EndAndExpand
            };
            grid.Children.Add(zaprimljenoLabel, 0, 3);

            var zaprimljenoValue = new Label
            {
                FontAttributes = FontAttributes.Bold
            };
            zaprimljenoValue.SetBinding(Label.TextProperty, "KolicinaZaprimljeno");
            grid.Children.Add(zaprimljenoValue, 1, 3);

            var razlikaLabel = new Label
            {
                Text = "Razlika:",
                HorizontalOptions = LayoutOptions.EndAndExpand
            };
            grid.Children.Add(razlikaLabel, 0, 4);

            // The red color never changes, so a difference of zero is shown in red as well.
            var razlikaValue = new Label
            {
                TextColor = Color.Red,
                FontAttributes = FontAttributes.Bold
            };
            razlikaValue.SetBinding(Label.TextProperty, "Razlika");
            grid.Children.Add(razlikaValue, 1, 4);

            // The grid has no binding context of its own here; it gets one set on it directly or
            // inherits one from a parent.
            return grid;
        }
    }
}
