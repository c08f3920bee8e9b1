/*
 * Builds, in code, the item view used for offers: each item is a bordered card whose grid shows an
 * image, a title, a short description and two prices, all bound by name to properties of the
 * item's binding context. CreateOfferTemplate hands the view factory to a DataTemplate, which
 * calls it once for every view it needs, so no controls are shared between items.
 */
using DevExpress.XamarinForms.Navigation;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace LoyaltyCard
{
    public partial class Glavna : TabbedPage
    {
        /// <summary>
        /// Passing the factory method, rather than a single built view, makes the template create a
        /// fresh control tree each time it is applied.
        /// </summary>
        private static DataTemplate CreateOfferTemplate()
        {
            return new DataTemplate(CreateOfferItemView);
        }

        private static object CreateOfferItemView()
        {
            var grid = new Grid
            {
                Padding = new Thickness(5),
                ColumnSpacing = 0,
                RowSpacing = 0,
                Margin = new Thickness(2)
            };
            // Row 0 has a fixed height of 130 so every card's image area is the same size whatever
            // the picture's proportions; the following rows size to their content.
            grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(130) });
            grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

            var image = new Image { Aspect = Aspect.AspectFit };
            Grid.SetRow(image, 0);
            // No column definitions are declared, so the grid gets a second column only because
            // the prices use column 1; spanning 2 keeps the image, title and description across
            // both columns.
            Grid.SetColumnSpan(image, 2);
            image.SetBinding(Image.SourceProperty, "Image");
            grid.Children.Add(image);

            var titleLabel = new Label
            {
                FontSize = 16,
                FontAttributes = FontAttributes.Bold,
                HorizontalTextAlignment = TextAlignment.Center
            };
            Grid.SetRow(titleLabel, 1);
            Grid.SetColumnSpan(titleLabel, 2);
            titleLabel.SetBinding(Label.TextProperty, "Title");
            grid.Children.Add(titleLabel);

            var descriptionLabel = new Label
            {
                TextColor = Color.FromHex("#14B7F8"),
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalOptions = LayoutOptions.CenterAndExpand
            };
            Grid.SetRow(descriptionLabel, 2);
            Grid.SetColumnSpan(descriptionLabel, 2);
            descriptionLabel.SetBinding(Label.TextProperty, "ShortDescription");
            grid.Children.Add(descriptionLabel);

            var priceLabel = new Label
            {
                Margin = new Thickness(0, 10, 0, 0),
                FontSize = 22,
                TextColor = Color.Green,
                HorizontalOptions = LayoutOptions.Center
            };
            Grid.SetRow(priceLabel, 3);
            Grid.SetColumn(priceLabel, 1);
            // The "N" format follows the current culture and gives two decimals by default, so a
            // Price of 12.5 shows as "KM 12.50" under an English culture.
            priceLabel.SetBinding(Label.TextProperty, new Binding("Price", stringFormat: "KM {0:N}"));
            grid.Children.Add(priceLabel);

            var regularPriceLabel = new Label
            {
                Margin = new Thickness(0, 10, 0, 0),
                FontSize = 22,
                TextDecorations = TextDecorations.Strikethrough,
                HorizontalOptions = LayoutOptions.Center
            };
            Grid.SetRow(regularPriceLabel, 3);
            // The struck-through regular price sits in column 0, to the left of the green offer
            // price in column 1.
            Grid.SetColumn(regularPriceLabel, 0);
            regularPriceLabel.SetBinding(Label.TextProperty, new Binding("RegularPrice", stringFormat: "KM {0:N}"));
            grid.Children.Add(regularPriceLabel);

            var frame = new Frame
            {
                BorderColor = Color.LightGray,
                CornerRadius = 15,
                HasShadow = true,
                Padding = new Thickness(5),
                Content = grid
            };

            // The outer padding spaces the cards apart, while the frame's own padding only
            // separates the grid from the card border.
            var container = new StackLayout { Padding = new Thickness(10) };
            container.Children.Add(frame);
            return container;
        }
    }
}
