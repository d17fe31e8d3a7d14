/*
 * Holds the shared state of the image currently on screen: its path split into parts, the decoded
 * frames and bitmap, raw and displayed sizes, zoom factor, rotation, view mode and a ten-entry
 * open history. SetPath records history and raises b_history_changed at the start of a load, and
 * SetData fills in the image once decoding ends, falling back to Reset when no bitmap arrived. The
 * ScaleRate and RotateAngle setters keep zoom inside 0.02–50 and the angle inside 0–359, while
 * most other members are plain public fields with no checks.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using BELVAVIO.ImageLib;

namespace SimpleViewer
{
    /// <summary>
    /// アプリデータ
    /// </summary>
    internal class AppData
    {
        /// <summary> ピクチャ表示モード(既定値：100%) </summary>
        public ViewMode pic_view_mode = ViewMode.Normal;

        /// <summary> 履歴の更新が行われたとき有効になる </summary>
        public bool b_history_changed = false;

        /// <summary> 表示対象の画像があるディレクトリの一覧 </summary>
        public string[] dir_list = null;

        /// <summary> 表示対象の画像一覧 </summary>
        public string[] file_list = null;

        /// <summary> 検索ダイアログの表示 </summary>
        public ImageSearch.ResultType[] search_list = null;

        /// <summary> LastClosePathが空の時の仮想定義:読み込みが行われない </summary>
        public string path_none { get; } = "none";

        /// <summary> フルパス </summary>
        public string path_pic = null;

        /// <summary> パスからディレクトリ部分を分離 </summary>
        public string path_pic_dir = null;

        /// <summary> パスからファイル名部分を分離 </summary>
        public string path_pic_name = null;

        /// <summary> パスから拡張子部分を分離 </summary>
        public string path_pic_ext = null;

        /// <summary> 実画像 </summary>
        public BitmapDecoder decoder = null;

        /// <summary> 変換画像 </summary>
        public BitmapSource img = null;

        /// <summary> 素の画像: width </summary>
        public int img_w = 0;

        /// <summary> 素の画像: height </summary>
        public int img_h = 0;

        /// <summary> 画像フレーム数 </summary> 
        public int img_frames = 0;

        /// <summary> エフェクタ適用済み画像:width </summary>
        public int img_rw = 0;

        /// <summary> エフェクタ適用済み画像:height </summary>
        public int img_rh = 0;

        /// <summary> 画像表示時の見かけ上の倍率 </summary>
        public BitmapScalingMode render_mode = BitmapScalingMode.HighQuality;

        /// <summary> 画像ファイル形式 </summary>
        public ImageFileFormat.Type type = ImageFileFormat.Type.NoSupport;

        /// <summary> 最大が何倍化できるか(50倍) </summary>
        private double _maxScaleRate = 50;

        /// <summary> 最小が何倍化できるか(1/50倍) </summary>
        private double _minScaleRate = 0.02;

        /// <summary> 表示倍率 </summary>
        private double _ScaleRate = 1.0f;

        /// <summary> ローテーション実行 </summary>
        private int _RotateAngle = 0; 

        /// <summary> 回転用 </summary>
        public RotateTransform rt = new RotateTransform();

        /// <summary> 履歴一覧 </summary>
        public List<string> history_list = new List<string>();

        /// <summary>
        /// 画像読み込み解除時の動作
        /// </summary>
        public void Reset()
        {
            // Clears everything tied to the current image but keeps history_list, pic_view_mode
            // and render_mode, so history survives unloading.
            path_pic = null;
            path_pic_dir = null;
            path_pic_name = null;
            path_pic_ext = null;
            type = ImageFileFormat.Type.NoSupport;
            decoder = null;
            img = null;

            img_w = 0;
            img_h = 0;
            img_frames = 0;

            img_rw = 0;
            img_rh = 0;
            _ScaleRate = 0;
            _RotateAngle = 0;
        }

        /// <summary>
        /// 画像読み込み実行初期、読み込もうとするパスから、ファイル名等を取り出す
        /// </summary>
        public void SetPath(string path)
        {
            // 仮想定義：読み込みが行われない
            if (path == path_none)
            {
                // The sentinel clears the image state and then restores path_pic to the sentinel,
                // so isExecuteCtrl stays false and the sentinel is never added to history.
                Reset();
                path_pic = path_none;
                return;
            }

            path_pic = path;
            path_pic_dir = System.IO.Path.GetDirectoryName(path);
            path_pic_name = System.IO.Path.GetFileName(path);
            // Lowercased, so "Photo.JPG" gives ".jpg" here while path_pic keeps the original case.
            path_pic_ext = System.IO.Path.GetExtension(path).ToLower();

            // 直前の開いたパスに対して履歴10個記録
            if (history_list.Count != 0)
            {
                // History keeps up to ten paths, oldest first. A path already present is removed
                // and re-added at the end, so reopening moves it to newest without changing the
                // count; a new path with ten entries already drops index 0 first. Example: ten
                // entries plus a new file still gives ten, the old first one gone. An empty list
                // goes straight to Add.
                if (history_list.Remove(path_pic) == false)
                {
                    if (history_list.Count >= 10)
                    {
                        history_list.RemoveAt(0);
                    }
                }
            }
            history_list.Add(path_pic);

            // Set on every real path, even when the history order did not change; nothing in this
            // class resets it.
            b_history_changed = true;
        }

        /// <summary>
        /// 画像消却必要なし・読み込み完了時の動作
        /// </summary>
        public void SetData(ImageFileFormat.Type newType, BitmapSource newImg, BitmapDecoder newDecoder, double ViewportWidth, double ViewportHeight)
        {
            // 画像感知不能
            if (newImg == null) {
                // With no bitmap the state is wiped, leaving path_pic null as well, so the path
                // stored by SetPath is lost.
                Reset(); return;
            }

            this.type = newType;
            this.decoder = newDecoder;
            this.img = newImg;

            img_w = newImg.PixelWidth;
            img_h = newImg.PixelHeight;
            // Without a decoder the image counts as a single frame.
            img_frames = this.decoder != null ? this.decoder.Frames.Count : 1;

            // 画像有効時
            switch (this.pic_view_mode)
            {
                case ViewMode.Normal:
                case ViewMode.FitPicture:
                    ScaleRate = 1;
                    break;
                // Fit to window takes the smaller of the two ratios so both sides fit. Example:
                // viewport 800x600 and a 1600x900 image give 0.5 and 0.667, so ScaleRate 0.5 and a
                // displayed size of 800x450. The setter still clamps, so a tiny image in a huge
                // viewport stops at 50.
                case ViewMode.FitWinddow:
                    double rate_w = ViewportWidth / img_w;
                    double rate_h = ViewportHeight / img_h;
                    ScaleRate = rate_w < rate_h ? rate_w : rate_h;
                    break;
            }
            // The int cast truncates to whole pixels; any mode not listed above leaves ScaleRate
            // as it was.
            img_rw = (int)(img_w * ScaleRate);
            img_rh = (int)(img_h * ScaleRate);
            RotateAngle = 0;
        }

        /// <summary> 画像拡大になった時にScaleRateはいくつになるか </summary>
        public double maxScaleRate
        {
            get { return _maxScaleRate; }
        }

        /// <summary> 画像縮小になった時にScaleRateはいくつになるか </summary>
        public double minScaleRate
        {
            get { return _minScaleRate; }
        }

        /// <summary> 変倍率プロパティ参照 </summary>
        public double ScaleRate
        {
            get { return _ScaleRate; }
            set
            {
                // Values above 50 become 50 and values below 0.02 become 0.02, e.g. 80 is stored
                // as 50.
                _ScaleRate = value;
                if (_ScaleRate > maxScaleRate)
                {
                    _ScaleRate = maxScaleRate;  // 最大変倍
                }
                if (_ScaleRate < minScaleRate)
                {
                    _ScaleRate = minScaleRate;  // 最小変倍
                }
            }
        }

        /// <summary> ローテーション量を０～３５９度と規定します </summary>
        public int RotateAngle
        {
            get { return _RotateAngle; }
            set
            {
                // C# remainder keeps the dividend's sign, so -90 % 360 is -90 and the correction
                // adds 360 to give 270; 450 becomes 90.
                _RotateAngle = value % 360;
                if (_RotateAngle < 0)
                {
                    _RotateAngle += 360;
                }
            }
        }

        /// <summary> 画像が有効かどうか </summary>
        public bool isPicEnabled
        {
            get { return img != null; }
        }

        /// <summary> 画像実行可能かどうか </summary>
        public bool isExecuteCtrl
        {
            // Controls act only when a bitmap is loaded and the path is not the "none" sentinel;
            // isPicEnabled alone checks only the bitmap.
            get { return (isPicEnabled && this.path_pic != this.path_none); }
        }
    }
}
