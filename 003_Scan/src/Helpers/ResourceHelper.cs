using System.Windows;
using System.Windows.Media;

namespace Scan.Helpers
{
    /// <summary>
    /// The styles and brushes that code sets at run time, looked up in the application resources
    /// (App.xaml) by their key.
    /// </summary>
    public static class ResourceHelper
    {
        public static Style CloseSettingButtonStyle => GetStyle(nameof(CloseSettingButtonStyle));
        public static Style CloseSettingRadioButtonStyle => GetStyle(nameof(CloseSettingRadioButtonStyle));

        public static Style ImageType1ButtonStyle => GetStyle(nameof(ImageType1ButtonStyle));
        public static Style ImageType8ButtonStyle => GetStyle(nameof(ImageType8ButtonStyle));
        public static Style ImageType24ButtonStyle => GetStyle(nameof(ImageType24ButtonStyle));

        public static Style Rotate0RadioButtonStyle => GetStyle(nameof(Rotate0RadioButtonStyle));
        public static Style Rotate90RadioButtonStyle => GetStyle(nameof(Rotate90RadioButtonStyle));
        public static Style Rotate180RadioButtonStyle => GetStyle(nameof(Rotate180RadioButtonStyle));
        public static Style Rotate270RadioButtonStyle => GetStyle(nameof(Rotate270RadioButtonStyle));

        public static Style PrimaryTextButtonStyle => GetStyle(nameof(PrimaryTextButtonStyle));
        public static Style SecondaryTextButtonStyle => GetStyle(nameof(SecondaryTextButtonStyle));
        public static Style WarningTextButtonStyle => GetStyle(nameof(WarningTextButtonStyle));

        public static Brush WarningBrush => (Brush)Application.Current.FindResource(nameof(WarningBrush));

        /// <summary>
        /// FindResource throws for a missing key, so a misspelled style shows at once.
        /// </summary>
        private static Style GetStyle(string key)
        {
            return (Style)Application.Current.FindResource(key);
        }
    }
}
