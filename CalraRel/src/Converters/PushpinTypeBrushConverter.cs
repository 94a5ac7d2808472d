using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;

namespace CalraRel.Converters
{
    /// <summary>
    /// Value converter that translate a pushpin type string enum to a brush
    /// </summary>
    public class PushpinTypeBrushConverter : IValueConverter
    {
        public static Brush DefaultBrush
            = new SolidColorBrush(Color.FromArgb(255, 55, 132, 223));

        #region IValueConverter Members
        /// <summary>
        /// Convert pushpin type to brush
        /// </summary>
        public object Convert(
            object value, Type targetType,
            object parameter, CultureInfo culture)
        {
            string brushKey = string.Format("{0}Brush", value);
            // Looks up a resource named "<value>Brush"; a missing key, or a null value giving
            // "Brush", falls back to the shared default blue.
            return Application.Current.Resources[brushKey] ?? DefaultBrush;
        }

        /// <summary>
        /// ConvertBack not implemented.
        /// </summary>
        public object ConvertBack(
            object value, Type targetType,
            object parameter, CultureInfo culture)
        { 
            // The conversion is one-way only.
            throw new NotSupportedException();
        }
        #endregion
    }
}
