/*
 * The picture shown by MainForm: its file's size and bit depth, the size it is shown at (real, or
 * fitted within the largest client area the screen allows) and drawing it at the window's offset.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;

namespace SimpleViewer
{
    public class ImageFileInfo
    {
        /// <summary> GDI+ で開ける拡張子 </summary>
        private static readonly string[] SupportedExtensions = { ".bmp", ".jpg", ".jpeg", ".jfif", ".pjpeg", ".pjp", ".png", ".gif", ".tif", ".tiff", ".ico" };

        private Image Original { get; set; }
        private Image Shown { get; set; }

        public Size ImageSize { get; private set; }
        public Size ScaleSize { get; set; }
        /// <summary> ウィンドウ枠の大きさ(ウィンドウ − クライアント領域) </summary>
        public Size MarginSize { get; }
        /// <summary> 画面の作業領域に収まるクライアント領域の最大 </summary>
        public Size MaxClientSize { get; }
        public int BitCount { get; private set; }

        /// <summary> 表示倍率(%) 100 で実サイズ </summary>
        public int ReductioRatio
        {
            get { return ImageSize.Width == 0 ? 100 : ScaleSize.Width * 100 / ImageSize.Width; }
        }

        public ImageFileInfo(Size formSize, Size clientSize)
        {
            MarginSize = formSize - clientSize;
            MaxClientSize = Screen.PrimaryScreen.WorkingArea.Size - MarginSize;
        }

        public bool IsSupported(string fileName)
        {
            return SupportedExtensions.Contains(Path.GetExtension(fileName).ToLower());
        }

        /// <summary> 画像を読込む。壊れたファイルは例外。表示の大きさは SetBitmap が決める </summary>
        public void CreateImage(string fileName)
        {
            Image image;
            using (var stream = File.OpenRead(fileName))
            using (var file = Image.FromStream(stream))
            {
                BitCount = Image.GetPixelFormatSize(file.PixelFormat);
                image = new Bitmap(file);
            }
            Original?.Dispose();
            Original = image;
            ImageSize = image.Size;
        }

        /// <summary> 実サイズか縮小した画像を表示用にする </summary>
        public void SetBitmap(bool real)
        {
            if (real)
            {
                ScaleSize = ImageSize;
            }
            else
            {
                ScalingImage();
            }
            if (Shown != Original)
            {
                Shown?.Dispose();
            }
            Shown = real || ScaleSize == ImageSize ? Original : new Bitmap(Original, ScaleSize);
        }

        /// <summary> 縦横比を保って MaxClientSize に収める(拡大はしない) </summary>
        public void ScalingImage()
        {
            double rate = Math.Min(1.0, Math.Min((double)MaxClientSize.Width / ImageSize.Width, (double)MaxClientSize.Height / ImageSize.Height));
            ScaleSize = new Size(Math.Max(1, (int)(ImageSize.Width * rate)), Math.Max(1, (int)(ImageSize.Height * rate)));
        }

        /// <summary> src の位置 (負ならウィンドウ内の余白) から見た画像を dest に描く </summary>
        public void DrawImage(Graphics g, Rectangle dest, Rectangle src)
        {
            g.Clear(SystemColors.Control);
            if (Shown != null)
            {
                g.DrawImage(Shown, new Rectangle(dest.X - src.X, dest.Y - src.Y, Shown.Width, Shown.Height));
            }
        }
    }
}
