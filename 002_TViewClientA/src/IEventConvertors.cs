/*
 * Two WPF binding converters turn view-model values into display values: an integer alarm status
 * becomes a tinted brush, and a bool becomes Visible or Collapsed. Both work one way only.
 */
using System;
using System.Linq;
using System.Windows.Data;
using System.Windows.Media;

namespace TViewClient_A
{
    /// <summary>
    /// Colors off the alarm type
    /// </summary>
    internal class AlarmTypeToColorConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // The unboxing cast needs a boxed int; a null or a value of another type throws here.
            int alarmStatus = (int)value; //Alarm status controls color

            SolidColorBrush myBrush = new SolidColorBrush();
            // Every case from 0 to 5 ends at 0.5 opacity except status 3, which is set to 1.
            myBrush.Opacity = 0.5;

            switch(alarmStatus)
            {
                case 0:
                    myBrush.Color = Colors.Transparent;
                    break;
                case 1:
                    myBrush.Color = Colors.Tomato;
                    myBrush.Opacity = 0.5;
                    break;
                case 2:
                    myBrush.Color = Colors.LightBlue;
                    myBrush.Opacity = 0.5;
                    break;
                // Status 3 uses the same colour as status 1 but fully opaque, so it stands out.
                case 3:
                    myBrush.Color = Colors.Tomato;
                    myBrush.Opacity = 1;
                    break;
                case 4:
                    myBrush.Color = Colors.RoyalBlue;
                    myBrush.Opacity = 0.5;
                    break;
                case 5:
                    myBrush.Color = Colors.SlateGray;
                    myBrush.Opacity = 0.5;
                    break;
                // Any status outside 0 to 5 gets a plain transparent brush, so no tint shows.
                default:
                    return new SolidColorBrush(Colors.Transparent);
            }
            return myBrush;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Used in a two-way binding, any edit sent back to the source throws here.
            throw new NotImplementedException();
        }
    }

    /// <summary>
    /// Convert from true/false to hide/show
    /// </summary>
    internal class BooleanToCollapsedVisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Collapsed also frees the element's layout space, unlike Hidden.
            if ((bool)value)
                return System.Windows.Visibility.Visible;
            else
                return System.Windows.Visibility.Collapsed;
        }
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
