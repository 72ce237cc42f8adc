/*
 * One-way binding converter that turns a thumbnail file name into a URL under the "thumbs/" path
 * after App.Url. For example, "a.png" becomes App.Url followed by "thumbs/a.png". Any non-string
 * value, including null, becomes an empty string.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace Chattor.Converters
{
    public class AppendBaseAddressBoolConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (!(value is string str))
                return "";
            else
                return $"{App.Url}thumbs/{str}";
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
