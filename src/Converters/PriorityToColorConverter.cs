/*
 * Matches the priority text against three known levels regardless of case and falls back to a
 * default colour for anything else. Converting back is refused.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace TORDARIX.Converters
{
    /// <summary>
    /// An issue's priority as its row colour, each dark enough for white text.
    /// </summary>
    public class PriorityToColorConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A null or non-string value skips the match through the null-conditional and lands on
            // the default colour. So do values such as "urgent", or " high " with its spaces.
            switch ((value as string)?.ToLowerInvariant())
            {
                case "high":
                    return Color.FromHex("#C62828");
                case "medium":
                    return Color.FromHex("#EF6C00");
                case "low":
                    return Color.FromHex("#2E7D32");
                default:
                    return Color.FromHex("#616161");
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
