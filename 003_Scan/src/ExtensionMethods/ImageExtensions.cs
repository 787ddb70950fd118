/*
 * Points a WPF Image at an embedded application resource, choosing one of two file names by the
 * installed skin and loading it through a pack URI.
 */
using System;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using Scan.DataTypes.Enums;
using Scan.Settings;

namespace Scan.ExtensionMethods
{
    public static class ImageExtensions
    {
        public static void SetOemImage(this Image image, string belmetorImage, string lorbevikImage)
        {
            // Any skin other than Belmetor gets the Lorbevik image.
            var name = (InstallSettings.Skin == SkinType.Belmetor) ? belmetorImage : lorbevikImage;
            var url = "pack://application:,,,/Resources/" + name;

            image.Source = new BitmapImage(new Uri(url, UriKind.Absolute));
        }
    }
}
