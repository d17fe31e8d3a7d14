/*
 * Dialog that gathers a source folder, a destination folder, a target format and a subfolder flag
 * for bulk image conversion. ShowDialog prefills both folders and centers over Owner; the execute
 * button only closes it with true, and the conversion itself runs when ExecuteConvert is called.
 * ExecuteConvert walks the source files, decodes each one, and re-encodes it under the same
 * relative path in the destination with the chosen extension, reporting each failure in a dialog
 * and moving on.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.IO;
using BELVAVIO;
using BELVAVIO.CommonLib;
using BELVAVIO.ImageLib;
using System.Windows.Media.Imaging;

namespace SimpleViewer
{
    /// <summary>
    /// PicBulkConvertDlg.xaml の相互作用ロジック
    /// </summary>
    public partial class PicBulkConvertDlg : Window
    {
        public PicBulkConvertDlg()
        {
            InitializeComponent();
        }

        /// <summary> 画像一括変換用ダイアログ </summary>
        /// <param name="dir_path">デフォルトのディレクトリパス</param>
        /// <returns>開いたらtrue、他は何か異常事態</returns>
        public bool? ShowDialog(string dir_path)
        {
            DirFromPath.Text = dir_path;
            DirToPath.Text = dir_path;
            // Owner must be set before this call. Centering example: an owner at Left 100 with
            // Width 1000 puts this 420-wide window at 100 + (1000 - 420) / 2 = 390.
            this.Left = Owner.Left + (Owner.Width - this.Width) / 2;
            this.Top = Owner.Top + (Owner.Height - this.Height) / 2;
            return base.ShowDialog();
        }

        /// <summary> 開く(画像変換元ディレクトリ)の表示 </summary>
        private void OpenDirectoryDlgFrom(object sender, RoutedEventArgs age)
        {
            var dialog = new OpenFolderDialog();
            dialog.InitialDirectory = DirFromPath.Text;
            bool? result = dialog.ShowDialog(null);
            // The folder is copied into the box only on OK; cancel leaves the typed path alone.
            if (result == true)
                DirFromPath.Text = dialog.FileName;
        }

        /// <summary> 開く(画像変換先ディレクトリ)の表示  </summary>
        private void OpenDirectoryDlgTo(object sender, RoutedEventArgs age)
        {
            var dialog = new OpenFolderDialog();
            dialog.InitialDirectory = DirToPath.Text;
            bool? result = dialog.ShowDialog(null);
            if (result == true)
                DirToPath.Text = dialog.FileName;
        }

        /// <summary> 変換実行 </summary>
        private void ExecuteButton(object sender, RoutedEventArgs age)
        {
            // Setting DialogResult closes the modal window and makes ShowDialog return true; no
            // conversion happens here.
            DialogResult = true;
        }

        /// <summary>
        /// 画像イメージを解析
        /// BitmapDecoder は BitmapImage の文字列引数でのコンストラクタ時支障をきたすので
        /// </summary>
        /// <param name="path">画像ファイルパス文字列</param>
        /// <returns>画像取得成功時 Null以外</returns>
        private BitmapDecoder DecodeImageWrap(string path)
        {
            try
            {
                // Any exception yields null, which sends ExecuteConvert to its single-image
                // fallback.
                return ImageFileFormat.DecodeImage(
                    ImageFileFormat.GetFileFormatType(path), path,
                    BitmapCreateOptions.None, BitmapCacheOption.OnLoad);
            }
            catch
            {
                return null;
            }
        }

        /// <summary> 変換実行 </summary>
        public bool ExecuteConvert()
        {
            string from = DirFromPath.Text;
            string to = DirToPath.Text;
            if (!Directory.Exists(from))
            {
                Util.ErrorDlg("指定された変換元ディレクトリが存在しません");
                return false;
            }
            // The destination may not exist yet; CreateDirectorySafe is asked to make it, and a
            // false result stops before any file is touched.
            if (!Util.CreateDirectorySafe(to))
            {
                Util.ErrorDlg("指定された変換先ディレクトリが不正です");
                return false;
            }

            var so = CheckSub.IsChecked == true ? SearchOption.AllDirectories : SearchOption.TopDirectoryOnly;
            // "*.*" takes every file, not only images; a file that neither decodes nor loads is
            // skipped with no message unless something throws.
            var path_list = Directory.GetFiles(from, "*.*", so);
            var type = SaveFormat.Text;
            for (int i = 0; i < path_list.Length; i++)
            {
                var beforePath = path_list[i];
                var relative = Util.GetRelativePath(from, beforePath);
                // The target keeps the source's relative layout. Example: source C:\in, file
                // C:\in\sub\a.png and format "jpg" give <dest>\sub\a.jpg if GetRelativePath
                // returns sub\a.png; ChangeExtension accepts the format with or without a leading
                // dot.
                var afterPath = Path.ChangeExtension(DirToPath.Text + "\\" + relative, type);

                Util.CreateDirectorySafe(Path.GetDirectoryName(afterPath));
                try
                {
                    // The format text is resolved inside the try, so anything thrown for an
                    // unknown format is reported per file.
                    var tf = ImageFileFormat.GetFileFormatType(type);
                    var decoder = DecodeImageWrap(beforePath);
                    if (decoder != null)
                    {
                        ImageFileFormat.EncodeImage(tf, afterPath, decoder.Frames); // アニメーションで保存
                    }
                    else
                    {
                        var img = ImageLib.LoadImage(beforePath, BitmapCacheOption.OnLoad); // 画像形式上アニメーションは出来ない
                        if (img != null)
                        {
                            ImageFileFormat.EncodeImage(tf, afterPath, img); // 画像単独で保存
                        }
                    }
                }
                catch (Exception e)
                {
                    // A failure shows one dialog per file, and the loop continues with the next
                    // file.
                    Util.ErrorDlg("変換に失敗", e);
                }
            }

            // True once the loop ends, even if some files failed; false only for the two folder
            // checks.
            return true;
        }
    }
}
