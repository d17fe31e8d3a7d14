/*
 * Input dialog for a similar-image search: it shows the sample image as a thumbnail, takes a
 * folder to search and a 0–100 similarity value from the slider, and closes with true when the
 * search button is pressed. It runs no search itself. ShowDialog needs Owner set, since it centers
 * on it.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using BELVAVIO.CommonLib;

namespace SimpleViewer
{
    /// <summary>
    /// SearchDlg.xaml の相互作用ロジック
    /// </summary>
    public partial class SearchDlg : Window
    {
        public SearchDlg()
        {
            InitializeComponent();
        }

        /// <summary> 類似画像検索の入力用ダイアログ </summary>
        /// <param name="img">サンプル画像</param>
        /// <param name="dir_path">デフォルトのディレクトリパス</param>
        /// <returns>開いたらtrue、他は何か異常事態</returns>
        public bool? ShowDialog(BitmapSource img, string dir_path)
        {
            SearchDirPath.Text = dir_path;
            SearchSample.Source = img;
            // The longer side becomes 100 using integer math: a 300x200 image gives 100 x 66,
            // since 200*100/300 truncates. Square images take the else branch and show 100x100.
            if (img.PixelWidth > img.PixelHeight)
            {
                SearchSample.Width = 100;
                SearchSample.Height = img.PixelHeight * 100 / img.PixelWidth;
            }
            else
            {
                SearchSample.Width = img.PixelWidth * 100 / img.PixelHeight;
                SearchSample.Height = 100;
            }

            this.Left = Owner.Left + (Owner.Width - this.Width) / 2;
            this.Top = Owner.Top + (Owner.Height - this.Height) / 2;
            return base.ShowDialog();
        }

        /// <summary> 開く(ディレクトリ)の表示 </summary>
        private void OpenDirectoryDlg(object sender, RoutedEventArgs age)
        {
            var dialog = new OpenFolderDialog();
            dialog.InitialDirectory = SearchDirPath.Text;
            bool? result = dialog.ShowDialog(null);
            // Only OK copies the folder into the box.
            if (result == true)
                SearchDirPath.Text = dialog.FileName;
        }

        /// <summary> 検索実行 </summary>
        private void ExecuteSearch(object sender, RoutedEventArgs age)
        {
            DialogResult = true;
        }

        /// <summary> 類似度のスライドバーが動いたとき </summary>
        private void ChangedSimilaritySliderValue(object sender, RoutedPropertyChangedEventArgs<double> age)
        {
            try
            {
                // Rounds to a whole number, e.g. 42.6 shows as "43" in both the tooltip and the
                // label.
                string val = age.NewValue.ToString("##0");
                Similarity.ToolTip = val;
                SimiValue.Text = val;
            }
            catch (Exception) {} // 起動時に表示が発動して数値がないときに強制終了するのを回避するため
        }
    }
}
