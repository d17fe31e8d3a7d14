/*
 * Picture file formats: the type from a path's extension or a bare format text, the matching WPF
 * decoder to read a file and the matching encoder to write one.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Media.Imaging;

namespace BELVAVIO.ImageLib
{
    public static class ImageFileFormat
    {
        /// <summary> 画像ファイル形式 </summary>
        public enum Type { Bmp, Jpeg, Png, Gif, Tiff, Wmp, Icon, NoSupport, Unknown }

        /// <summary> パスの拡張子または形式名("png", ".jpg")から形式を得る </summary>
        public static Type GetFileFormatType(string path)
        {
            // Path.GetExtension keeps the dot and gives an empty string for a bare format name, so
            // the whole text is used then. For example, "photo.JPG" gives ".JPG", and "png" gives
            // "" and then "png".
            string ext = Path.GetExtension(path);
            if (string.IsNullOrEmpty(ext))
                ext = path;
            // Leading dots are trimmed and case is ignored, so ".JPG", "jpg" and "JPEG" all give
            // Jpeg.
            switch (ext.TrimStart('.').ToLower())
            {
                case "bmp": return Type.Bmp;
                case "jpg": case "jpeg": return Type.Jpeg;
                case "png": return Type.Png;
                case "gif": return Type.Gif;
                case "tif": case "tiff": return Type.Tiff;
                case "wmp": case "wdp": case "jxr": return Type.Wmp;
                case "ico": return Type.Icon;
                // An unknown extension gives NoSupport; this method never returns Unknown.
                default: return Type.NoSupport;
            }
        }

        /// <summary> 形式に合ったデコーダで読み込む </summary>
        public static BitmapDecoder DecodeImage(Type type, string path, BitmapCreateOptions createOptions, BitmapCacheOption cacheOption)
        {
            // The stream is closed when this method returns, so the frames can only be read
            // afterwards if cacheOption made the decoder load all pixels at once (OnLoad).
            using (var stream = new FileStream(path, FileMode.Open, FileAccess.Read))
            {
                switch (type)
                {
                    case Type.Bmp: return new BmpBitmapDecoder(stream, createOptions, cacheOption);
                    case Type.Jpeg: return new JpegBitmapDecoder(stream, createOptions, cacheOption);
                    case Type.Png: return new PngBitmapDecoder(stream, createOptions, cacheOption);
                    case Type.Gif: return new GifBitmapDecoder(stream, createOptions, cacheOption);
                    case Type.Tiff: return new TiffBitmapDecoder(stream, createOptions, cacheOption);
                    case Type.Wmp: return new WmpBitmapDecoder(stream, createOptions, cacheOption);
                    case Type.Icon: return new IconBitmapDecoder(stream, createOptions, cacheOption);
                    // NoSupport and Unknown fall to BitmapDecoder.Create, which picks the decoder
                    // from the file's content rather than its name.
                    default: return BitmapDecoder.Create(stream, createOptions, cacheOption);
                }
            }
        }

        /// <summary> 1枚の画像を保存 </summary>
        public static void EncodeImage(Type type, string path, BitmapSource img)
        {
            // The source is wrapped as a single frame, so every overload ends in the list version
            // below.
            EncodeImage(type, path, new[] { BitmapFrame.Create(img) });
        }

        /// <summary> 1フレームを保存 </summary>
        public static void EncodeImage(Type type, string path, BitmapFrame frame)
        {
            EncodeImage(type, path, new[] { frame });
        }

        /// <summary> フレーム一式を保存(GIF/TIFFは全フレーム、他は先頭のみ) </summary>
        public static void EncodeImage(Type type, string path, IList<BitmapFrame> frames)
        {
            BitmapEncoder encoder;
            // Icon, NoSupport and Unknown have no encoder. They throw here, before the FileStream
            // below is opened, so an existing file at path is left untouched.
            switch (type)
            {
                case Type.Bmp: encoder = new BmpBitmapEncoder(); break;
                case Type.Jpeg: encoder = new JpegBitmapEncoder(); break;
                case Type.Png: encoder = new PngBitmapEncoder(); break;
                case Type.Gif: encoder = new GifBitmapEncoder(); break;
                case Type.Tiff: encoder = new TiffBitmapEncoder(); break;
                case Type.Wmp: encoder = new WmpBitmapEncoder(); break;
                default: throw new NotSupportedException(type + " 形式では保存できません");
            }
            // Only GIF and TIFF can hold several frames; the other formats keep just the first. An
            // empty list throws at frames[0].
            if (type == Type.Gif || type == Type.Tiff)
            {
                foreach (var frame in frames)
                    encoder.Frames.Add(frame);
            }
            else
            {
                encoder.Frames.Add(frames[0]);
            }
            // FileMode.Create replaces any existing file at path.
            using (var stream = new FileStream(path, FileMode.Create))
            {
                encoder.Save(stream);
            }
        }
    }
}
