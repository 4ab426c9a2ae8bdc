/*
 * Turns an OnlineStatus into the label text, brush colour and visibility that a WPF binding shows,
 * each through its own IValueConverter. Anything that is not an OnlineStatus, including null,
 * falls back to the Online text and green brush, or to Collapsed for visibility. ConvertBack
 * throws in all three, so they only suit bindings that never write back to the source.
 */
using System;
using System.Windows.Data;
using System.Windows.Media;

namespace Drasavex.New_Controls
{
    /// <summary>
    /// A server's status as the launcher server answers it; Automatic while it is being asked.
    /// </summary>
    public enum OnlineStatus
    {
        Online,
        GMOnly,
        Offline,
        Automatic
    }

    public class OnlineStatusToTextConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value is OnlineStatus status)
            {
                switch (status)
                {
                    case OnlineStatus.Online:
                        return "ONLINE";
                    case OnlineStatus.GMOnly:
                        return "GM ONLY";
                    case OnlineStatus.Offline:
                        return "OFFLINE";
                    case OnlineStatus.Automatic:
                        return "CHECKING...";
                    // Reached by integer values cast to OnlineStatus that match no named member.
                    default:
                        return "ONLINE";
                }
            }
            return "ONLINE";
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }

    public class OnlineStatusToColorConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value is OnlineStatus status)
            {
                switch (status)
                {
                    case OnlineStatus.Online:
                        // Each call allocates a new brush rather than returning a cached one.
                        return new SolidColorBrush(Color.FromRgb(76, 175, 80));   // Green
                    case OnlineStatus.GMOnly:
                        return new SolidColorBrush(Color.FromRgb(255, 193, 7));    // Yellow
                    case OnlineStatus.Offline:
                        return new SolidColorBrush(Color.FromRgb(172, 18, 0));     // Red
                    case OnlineStatus.Automatic:
                        return new SolidColorBrush(Color.FromRgb(128, 128, 128)); // Gray
                    default:
                        return new SolidColorBrush(Color.FromRgb(76, 175, 80));
                }
            }
            // Same green as Online, so an unset or wrongly typed value reads as online.
            return new SolidColorBrush(Color.FromRgb(76, 175, 80));
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }

    public class OnlineStatusToVisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Depends only on the value's type, not on which status it holds: Offline is as
            // visible as Online, while null or any other type collapses the element.
            return value is OnlineStatus ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
