/*
 * Maps a signed number to a text color for Xamarin.Forms bindings: negative values give red,
 * positive ones a fixed hex color, and everything else gives black.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace quavira
{
    public class SelectedToColorConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Only boxed decimal, int and double are matched, so a float or long falls through to
            // black.
            if (value is decimal valorDecimal)
            {
                if (valorDecimal < 0)
                {
                    return Color.Red;
                }
                if (valorDecimal > 0)
                {
                    return Color.FromHex("#6FA825");
                }
            }
            else if (value is int valorInt)
            {
                if (valorInt < 0)
                {
                    return Color.Red;
                }
                if (valorInt > 0)
                {
                    return Color.FromHex("#6FA825");
                }
            }
            else if (value is double valorDouble)
            {
                if (valorDouble < 0)
                {
                    return Color.Red;
                }
                if (valorDouble > 0)
                {
                    return Color.FromHex("#6FA825");
                }
            }

            // Reached for zero, null and unmatched types, because each branch returns only for
            // nonzero values.
            return Color.Black;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Any binding that converts a color back to its source hits this exception.
            throw new NotImplementedException();
        }

    }
}
