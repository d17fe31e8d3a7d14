/*
 * Picture helpers on WPF imaging: loading a file or an icon resource, reading one pixel's colour
 * and converting to another pixel format.
 */
using System;
using System.IO;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace BELVAVIO.ImageLib
{
    public static class ImageLib
    {
        /// <summary> 画像ファイルを読み込む。読めなければnull </summary>
        public static BitmapSource LoadImage(string path, BitmapCacheOption cacheOption)
        {
            try
            {
                var img = new BitmapImage();
                img.BeginInit();
                img.CacheOption = cacheOption;
                // Uri needs an absolute path, so a relative path is expanded against the current
                // directory first.
                img.UriSource = new Uri(Path.GetFullPath(path));
                img.EndInit();
                return img;
            }
            catch (Exception)
            {
                // Any failure in building the image, such as a bad path or an unreadable file,
                // gives null.
                return null;
            }
        }

        /// <summary> リソースのアイコンをメニュー用のImageにする </summary>
        public static Image LoadIcon(string uri)
        {
            // The text is appended directly after the application pack prefix, so uri must start
            // with "/", as in "/Icons/open.png".
            return new Image { Source = BitmapFrame.Create(new Uri("pack://application:,,," + uri)) };
        }

        /// <summary> 画素の色を取得 </summary>
        public static Color GetPixelColor(int x, int y, BitmapSource img)
        {
            // A point outside the picture gives Transparent instead of throwing.
            if (x < 0 || y < 0 || x >= img.PixelWidth || y >= img.PixelHeight)
                return Colors.Transparent;
            // マウス移動ごとに呼ばれるので、その1画素だけを切り出して変換する
            var bgra = new FormatConvertedBitmap(new CroppedBitmap(img, new System.Windows.Int32Rect(x, y, 1, 1)), PixelFormats.Bgra32, null, 0);
            var pixel = new byte[4];
            bgra.CopyPixels(pixel, 4, 0);
            // Bgra32 stores the bytes as blue, green, red, alpha. For example, {10,20,30,255}
            // gives A=255, R=30, G=20, B=10.
            return Color.FromArgb(pixel[3], pixel[2], pixel[1], pixel[0]);
        }

        /// <summary> ピクセルフォーマット変換。できなければnull </summary>
        public static BitmapSource FormatConvert(BitmapSource img, PixelFormat format)
        {
            try
            {
                BitmapPalette palette = null;
                if (format == PixelFormats.Indexed1 || format == PixelFormats.Indexed2 ||
                    format == PixelFormats.Indexed4 || format == PixelFormats.Indexed8)
                {
                    // Indexed formats need a palette of at most 2^bits colours taken from the
                    // image. For example, Indexed4 gives 1<<4 = 16.
                    palette = new BitmapPalette(img, 1 << format.BitsPerPixel);
                }
                var converted = new FormatConvertedBitmap(img, format, palette, 0);
                // Freezing makes the result read-only, so it can be used from other threads.
                converted.Freeze();
                return converted;
            }
            catch (Exception)
            {
                return null;
            }
        }
    }
}
