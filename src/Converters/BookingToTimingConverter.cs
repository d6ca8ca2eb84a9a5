using System;
using System.Globalization;
using TORDARIX.Model;
using Xamarin.Forms;

namespace TORDARIX.Converters
{
    /// <summary>
    /// A booking's timing for its row: "All day", or its from and to times as hours and minutes.
    /// </summary>
    public class BookingToTimingConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (!(value is Booking booking))
                return string.Empty;

            return booking.IsAllDay
                ? "All day"
                : string.Format("{0:HH:mm} - {1:HH:mm}", booking.FromTime, booking.ToTime);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
