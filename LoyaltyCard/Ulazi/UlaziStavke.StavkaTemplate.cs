/*
 * Builds the detail view for one item in the `UlaziStavke` tabbed page: a two-column `Grid` with
 * fixed captions on the left and bold, data-bound values on the right. Each value label is bound
 * by property name to whatever binding context the grid receives, so the grid holds no data of its
 * own. Every call to `LoadDataTemplate` builds a fresh grid.
 */
using Acr.UserDialogs;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace LoyaltyCard.Ulazi
{
    public partial class UlaziStavke : TabbedPage
    {
        /// <summary>
        /// Nested helper with no fields; its only job is to hand out the item layout built below.
        /// </summary>
        private sealed class StavkaTemplate
        {
            /// <summary>
            /// Makes new labels on every call, so items never share controls; the result is
            /// returned as object and is the finished `Grid`.
            /// </summary>
            internal object LoadDataTemplate()
            {
                // All rows and both columns are Auto, so each row is as tall as its content and
                // the caption column is as wide as its longest caption; zero row spacing keeps the
                // lines packed, with 10 units of padding around the whole grid.
                var grid = new Grid
                {
                    Padding = new Thickness(10),
                    RowSpacing = 0,
                    RowDefinitions = new RowDefinitionCollection
                    {
                        new RowDefinition { Height = GridLength.Auto },
                        new RowDefinition { Height = GridLength.Auto },
                        new RowDefinition { Height = GridLength.Auto },
                        new RowDefinition { Height = GridLength.Auto },
                        new RowDefinition { Height = GridLength.Auto },
                        new RowDefinition { Height = GridLength.Auto },
                        new RowDefinition { Height = GridLength.Auto },
                        new RowDefinition { Height = GridLength.Auto }
                    },
                    ColumnDefinitions = new ColumnDefinitionCollection
                    {
                        new ColumnDefinition { Width = GridLength.Auto },
                        new ColumnDefinition { Width = GridLength.Auto }
                    }
                };

                // Captions use EndAndExpand so they sit right-aligned against the value column,
                // which reads as aligned label–value pairs.
                grid.Children.Add(new Label
                {
                    BackgroundColor = Color.AliceBlue,
                    Text = "Redni broj:",
                    HorizontalOptions = LayoutOptions.EndAndExpand
                }, 0, 0);
                // Only this first pair gets the AliceBlue background, which sets the
                // sequence-number line apart from the rest.
                var rbr = new Label
                {
                    BackgroundColor = Color.AliceBlue,
                    FontAttributes = FontAttributes.Bold
                };
                // The path is looked up by name on the binding context at runtime; if no such
                // property exists the label stays empty rather than throwing.
                rbr.SetBinding(Label.TextProperty, "Rbr");
                grid.Children.Add(rbr, 1, 0);

                grid.Children.Add(new Label
                {
                    Text = "Šifra artikla:",
                    HorizontalOptions = LayoutOptions.EndAndExpand
                }, 0, 1);
                // CenterAndExpand centres this value vertically within its row, unlike the other
                // values, which keep the default placement.
                var sifraArtikla = new Label
                {
                    FontAttributes = FontAttributes.Bold,
                    VerticalOptions = LayoutOptions.CenterAndExpand
                };
                sifraArtikla.SetBinding(Label.TextProperty, "SifraArtikla");
                grid.Children.Add(sifraArtikla, 1, 1);

                grid.Children.Add(new Label
                {
                    Text = "Naziv artikla:",
                    HorizontalOptions = LayoutOptions.EndAndExpand
                }, 0, 2);
                var nazivArtikla = new Label { FontAttributes = FontAttributes.Bold };
                nazivArtikla.SetBinding(Label.TextProperty, "NazivArtikla");
                grid.Children.Add(nazivArtikla, 1, 2);

                grid.Children.Add(new Label
                {
                    Text = "JMJ:",
                    HorizontalOptions = LayoutOptions.EndAndExpand
                }, 0, 4);
                var jmj = new Label { FontAttributes = FontAttributes.Bold };
                jmj.SetBinding(Label.TextProperty, "JMJ");
                grid.Children.Add(jmj, 1, 4);

                grid.Children.Add(new Label
                {
                    Text = "Količina:",
                    HorizontalOptions = LayoutOptions.EndAndExpand
                }, 0, 5);
                // Each value label repeats the same pattern: bold text bound to one property,
                // placed in column 1 beside its caption.
                var kolicina = new Label { FontAttributes = FontAttributes.Bold };
                kolicina.SetBinding(Label.TextProperty, "Kolicina");
                grid.Children.Add(kolicina, 1, 5);

                grid.Children.Add(new Label
                {
                    Text = "Naručena količina:",
                    HorizontalOptions = LayoutOptions.EndAndExpand
                }, 0, 6);
                var kolicinaNarucena = new Label { FontAttributes = FontAttributes.Bold };
                kolicinaNarucena.SetBinding(Label.TextProperty, "KolicinaNarucena");
                grid.Children.Add(kolicinaNarucena, 1, 6);

                grid.Children.Add(new Label
                {
                    Text = "SSCC:",
                    HorizontalOptions = LayoutOptions.EndAndExpand
                }, 0, 7);
                var sscc = new Label { FontAttributes = FontAttributes.Bold };
                // The binding path must match the property name exactly, including case, or no
                // value is shown.
                sscc.SetBinding(Label.TextProperty, "SSCC");
                grid.Children.Add(sscc, 1, 7);

                grid.Children.Add(new Label
                {
                    Text = "Napomena:",
                    HorizontalOptions = LayoutOptions.EndAndExpand
                }, 0, 8);
                var napomena = new Label { FontAttributes = FontAttributes.Bold };
                napomena.SetBinding(Label.TextProperty, "Napomena");
                grid.Children.Add(napomena, 1, 8);

                // The caller gets the grid with every binding already in place; setting its
                // binding context fills all the values at once.
                return grid;
            }
        }
    }
}
