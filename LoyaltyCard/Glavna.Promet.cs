/*
 * Builds in code the view for one transaction entry on the tabbed page: a bordered, shadowed card
 * holding a two-column grid with caption labels on the left and bound value labels on the right.
 * The value labels bind to the Datum, Prodavnica, BrojBodova and KM properties of whatever binding
 * context the view receives. BrojBodova and KM are shown as formatted numbers and are also colored
 * through a value converter that is looked up by resource key.
 */
using Xamarin.CommunityToolkit.Markup;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace LoyaltyCard
{
    public partial class Glavna : TabbedPage
    {
        /// <summary>
        /// Returns a new, separate view tree on each call. None of the Bind calls set a source, so
        /// they resolve against the binding context the tree inherits or is given later.
        /// </summary>
        private object LoadDataTemplate()
        {
            // Checks the page's own resources first, then falls back to the application's
            // resources. If neither has the key, the application indexer throws
            // KeyNotFoundException. A resource of the wrong type makes the cast throw
            // InvalidCastException. The lookup runs once per call, and both color bindings share
            // the same converter.
            var colorConvertor = (IValueConverter)(Resources.TryGetValue("colorConvertor", out var resource)
                ? resource
                : Application.Current.Resources["colorConvertor"]);

            // The single Auto row makes the outer grid take the height of its card instead of
            // stretching.
            return new Grid
            {
                Padding = 2,
                VerticalOptions = LayoutOptions.Fill,
                RowDefinitions =
                {
                    new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) }
                },
                Children =
                {
                    new Frame
                    {
                        // The bottom margin of 2 keeps one card apart from the next one below it.
                        BorderColor = Color.LightGray,
                        CornerRadius = 5,
                        HasShadow = true,
                        Padding = 2,
                        Margin = new Thickness(0,0,0,2),
                        Content = new StackLayout
                        {
                            Padding = 2,
                            Children =
                            {
                                new Grid
                                {
                                    // No rows or columns are defined here, so the inner grid sits
                                    // in this grid's single default cell.
                                    Padding = 0,
                                    ColumnSpacing = 0,
                                    RowSpacing = 0,
                                    Margin = 2,
                                    Children =
                                    {
                                        new Grid
                                        {
                                            // Both columns are Auto, so the caption column is as
                                            // wide as its widest caption. EndAndExpand pushes each
                                            // caption toward its value, and the 15-unit left
                                            // margin on the values keeps a gap between them. For
                                            // the numeric rows, "{0:N}" uses the current culture
                                            // with two decimals: for example, 1234.5 shows as
                                            // "1,234.50" under en-US. The color binding gives the
                                            // converter the raw property value, not the formatted
                                            // text.
                                            Padding = 0,
                                            ColumnSpacing = 0,
                                            RowSpacing = 0,
                                            Margin = 2,
                                            RowDefinitions =
                                            {
                                                new RowDefinition { Height = new GridLength(1, GridUnitType.Star) },
                                                new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) },
                                                new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) },
                                                new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) },
                                                new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) }
                                            },
                                            ColumnDefinitions =
                                            {
                                                new ColumnDefinition {Width = new GridLength(1, GridUnitType.Auto)},
                                                new ColumnDefinition {Width = new GridLength(1, GridUnitType.Auto)},
                                            },
                                            Children =
                                            {
                                                new Label { Text = "Datum:", HorizontalOptions = LayoutOptions.EndAndExpand}
                                                    .Row(0).Column(0),
                                                new Label
                                                    { Margin = new Thickness(15,0,0,0), FontAttributes = FontAttributes.Bold }
                                                    .Bind("Datum")
                                                    .Row(0).Column(1),

                                                new Label { Text = "Prodavnica:", HorizontalOptions = LayoutOptions.EndAndExpand}
                                                    .Row(1).Column(0),
                                                new Label
                                                    { Margin = new Thickness(15,0,0,0), FontAttributes = FontAttributes.Bold }
                                                    .Bind("Prodavnica")
                                                    .Row(1).Column(1),

                                                new Label { Text = "Broj bodova:", HorizontalOptions = LayoutOptions.EndAndExpand}
                                                    .Row(2).Column(0),
                                                new Label
                                                    { Margin = new Thickness(15,0,0,0), FontAttributes = FontAttributes.Bold }
                                                    .Bind("BrojBodova", stringFormat: "{0:N}")
                                                    .Bind(Label.TextColorProperty, "BrojBodova", converter: colorConvertor)
                                                    .Row(2).Column(1),

                                                new Label { Text = "Iznos KM:", HorizontalOptions = LayoutOptions.EndAndExpand}
                                                    .Row(3).Column(0),
                                                new Label
                                                    { Margin = new Thickness(15,0,0,0), FontAttributes = FontAttributes.Bold }
                                                    .Bind("KM", stringFormat: "{0:N}")
                                                    .Bind(Label.TextColorProperty, "KM", converter: colorConvertor)
                                                    .Row(3).Column(1),
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            };
        }

    }
}
