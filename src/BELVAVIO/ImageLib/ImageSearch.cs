/*
 * Similar-image search: every readable picture of a folder is reduced to a small grey thumbnail
 * and compared pixel by pixel with the sample; a mean difference within HitRate is a hit.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace BELVAVIO.ImageLib
{
    public class ImageSearch
    {
        /// <summary> 検索結果 </summary>
        public class ResultType
        {
            public string Path { get; set; }
            public bool isHit { get; set; }
        }

        /// <summary> 比較用サムネイルの一辺 </summary>
        const int ThumbSize = 16;

        /// <summary> 許容差(0～1) </summary>
        public double HitRate { get; set; }

        volatile bool stop = false;

        /// <summary> 検索中止 </summary>
        public void EmergencyStop()
        {
            stop = true;
        }

        /// <summary> フォルダー内の画像とサンプルを比較して結果を list に入れる </summary>
        public void Search(BitmapSource img, string dir, ref ResultType[] list, Window owner)
        {
            stop = false;
            byte[] sample = Thumbnail(img);
            var results = new List<ResultType>();
            foreach (string path in Directory.GetFiles(dir))
            {
                if (stop)
                    break;
                var target = ImageLib.LoadImage(path, BitmapCacheOption.OnLoad);
                byte[] thumb = null;
                try
                {
                    if (target != null)
                        thumb = Thumbnail(target);
                }
                catch (Exception)
                {
                }
                if (thumb == null)
                    continue;
                results.Add(new ResultType { Path = path, isHit = Difference(sample, thumb) <= HitRate });
                // 中止要求などの画面操作を処理する
                owner?.Dispatcher.Invoke(() => { }, System.Windows.Threading.DispatcherPriority.Background);
            }
            list = results.ToArray();
        }

        /// <summary> 灰色の小さなサムネイル </summary>
        static byte[] Thumbnail(BitmapSource img)
        {
            var scaled = new TransformedBitmap(img, new ScaleTransform(
                (double)ThumbSize / img.PixelWidth, (double)ThumbSize / img.PixelHeight));
            var gray = new FormatConvertedBitmap(scaled, PixelFormats.Gray8, null, 0);
            var pixels = new byte[ThumbSize * ThumbSize];
            // 縮小結果の丸めで一辺が 16 に満たないときも読める範囲だけ取る
            var rect = new Int32Rect(0, 0, Math.Min(ThumbSize, gray.PixelWidth), Math.Min(ThumbSize, gray.PixelHeight));
            gray.CopyPixels(rect, pixels, ThumbSize, 0);
            return pixels;
        }

        /// <summary> 画素ごとの差の平均(0～1) </summary>
        static double Difference(byte[] a, byte[] b)
        {
            double sum = 0;
            for (int i = 0; i < a.Length; i++)
                sum += Math.Abs(a[i] - b[i]);
            return sum / a.Length / 255.0;
        }
    }
}
