/*
 * One-way converter that shows a DateTime as relative text, such as "2 hours ago". It converts the
 * value to local time first and always words it in US English. A value that is not a DateTime
 * throws on the cast.
 */
using Humanizer;
using System;
using System.Globalization;
using Xamarin.Forms;

namespace Chattor.Converters
{
    public class DateHumanizerConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return ((DateTime)value).ToLocalTime().Humanize(false, null, new CultureInfo("en-US"));
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
