/*
 * Runs the viewer's main window: it restores and saves settings, opens pictures, lists the folder
 * around them, draws them zoomed and rotated, and carries out the menu, toolbar and list commands.
 * Opening a file almost always takes one path: OpenPicture decodes it into the shared AppData
 * object and starts a folder watcher, GetFileList rebuilds the folder list, file list and
 * move/copy submenus from data.path_pic_dir, and ViewPicture schedules the redraw on a one-shot
 * dispatcher timer. The watcher only sets the isFileList flag, and the list and navigation
 * handlers check that flag and rebuild the lists before they act. Zoom lives in data.ScaleRate and
 * in the scale slider, whose value is used as an exponent. Rotation is a render transform that
 * every redraw clears. Settings read in OnLoad and its deferred tick are written back in
 * OnClosing.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Media;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using Microsoft.Win32;
using BELVAVIO;
using BELVAVIO.ImageLib;
using BELVAVIO.LayoutLib;

namespace SimpleViewer
{
    /// <summary>
    /// MainWindow.xaml の相互作用ロジック
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Shell function that opens the Windows properties sheet for an object. The handlers here
        /// pass no owner window, SHOP_FILEPATH so the name is taken as a file path, and an empty
        /// page name so no particular page is requested.
        /// </summary>
        [DllImport("shell32.dll", CharSet = CharSet.Unicode)]
        static extern bool SHObjectProperties(IntPtr hwnd, uint shopObjectType, [MarshalAs(UnmanagedType.LPWStr)] string pszObjectName, [MarshalAs(UnmanagedType.LPWStr)] string pszPropertyPage);

        // SHObjectProperties の対象種別(ファイルパス)
        const uint SHOP_FILEPATH = 2;

        // [メニュー]
        public static RoutedCommand rcAppPaint = new RoutedCommand();
        // [ツール]
        public static RoutedCommand rcTopImage = new RoutedCommand();
        public static RoutedCommand rcEndImage = new RoutedCommand();
        public static RoutedCommand rcPrevImage = new RoutedCommand();
        public static RoutedCommand rcNextImage = new RoutedCommand();
        public static RoutedCommand rcReplaceNowRate = new RoutedCommand();
        public static RoutedCommand rcReplaceRotate090 = new RoutedCommand();
        public static RoutedCommand rcReplaceRotate180 = new RoutedCommand();
        public static RoutedCommand rcReplaceRotate270 = new RoutedCommand();
        /// <summary>
        /// Each format command below is bound in the window's CommandBindings to a handler that
        /// converts data.img to one WPF pixel format, and it is enabled only while a picture is
        /// loaded.
        /// </summary>
        public static RoutedCommand rcFormatBW = new RoutedCommand();
        public static RoutedCommand rcFormatGray8 = new RoutedCommand();
        public static RoutedCommand rcFormatGray16 = new RoutedCommand();
        public static RoutedCommand rcFormatGray32 = new RoutedCommand();
        public static RoutedCommand rcFormatIndex1 = new RoutedCommand();
        public static RoutedCommand rcFormatIndex2 = new RoutedCommand();
        public static RoutedCommand rcFormatIndex4 = new RoutedCommand();
        public static RoutedCommand rcFormatIndex8 = new RoutedCommand();
        public static RoutedCommand rcFormatRGB24 = new RoutedCommand();
        public static RoutedCommand rcFormatRGB48 = new RoutedCommand();
        public static RoutedCommand rcFormatRGBA64 = new RoutedCommand();
        public static RoutedCommand rcFormatRGBA128 = new RoutedCommand();
        // [オプション]
        public static RoutedCommand rcOptionIsSaveWndSize = new RoutedCommand();
        public static RoutedCommand rcOptionIsSaveDockCtrlLayout = new RoutedCommand();
        public static RoutedCommand rcOptionIsSynchroList = new RoutedCommand();
        public static RoutedCommand rcOptionIsCheckedDirListView = new RoutedCommand();
        public static RoutedCommand rcOptionIsCheckedFileListView = new RoutedCommand();
        public static RoutedCommand rcOptionIsCheckedSearchListView = new RoutedCommand();
        public static RoutedCommand rcOptionModeNormal = new RoutedCommand();
        public static RoutedCommand rcOptionModeFitWindow = new RoutedCommand();
        public static RoutedCommand rcOptionModeFitPicture = new RoutedCommand();
        public static RoutedCommand rcOptionRenderFant = new RoutedCommand();
        public static RoutedCommand rcOptionRenderLinear = new RoutedCommand();
        public static RoutedCommand rcOptionRenderNearestNeighbor = new RoutedCommand();
        // [アニメーション]
        public static RoutedCommand rcAnimePlay = new RoutedCommand();
        public static RoutedCommand rcAnimePause = new RoutedCommand();
        public static RoutedCommand rcAnimePrev = new RoutedCommand();
        public static RoutedCommand rcAnimeNext = new RoutedCommand();

        // アプリケーションデータ
        internal AppData data = new AppData();
        /// <summary>
        /// True while a GIF with more than one counted frame is animating in PicViewImage.
        /// img_frames is updated by the delayed animation start in ViewPicture_Tick, so all three
        /// conditions must agree before the animation commands, copy, save and the colour readout
        /// treat the picture as animated.
        /// </summary>
        public bool isPicAnimation { get { return data.type == ImageFileFormat.Type.Gif && data.img_frames > 1 && PicViewImage.isAnimation; } }
        /// <summary>
        /// Paused animation. In this state copy, save-as and the colour readout take the frame at
        /// PicViewImage.FrameCurrent from data.decoder instead of data.img.
        /// </summary>
        public bool isPicAnimationStoped { get { return isPicAnimation && PicViewImage.isPaused; } }
        DebugInfo debug_info;
        /// <summary>
        /// Set at the end of OnLoad_Tick. Until then OnSizeChanged ignores resizes, so layout
        /// changes during start-up do not trigger the fit-to-window rescale.
        /// </summary>
        bool isInitFinished = false;
        /// <summary>
        /// Option flags copied from the application settings in OnLoad, toggled by the option
        /// commands and written back in OnClosing; the initial values here are replaced on load.
        /// </summary>
        bool isSaveWndSize = false;
        bool isSaveDockCtrlLayout = false;
        bool isSynchroList = true;
        /// <summary>
        /// Stale-list flag. The folder watcher's events set it, GetFileList clears it at its end
        /// even when listing failed, and the list, navigation and hover handlers call GetFileList
        /// first whenever it is set. It starts true, so the first list interaction builds the
        /// lists.
        /// </summary>
        bool isFileList = true;
        // スクロール情報
        bool isScrolling = false;
        /// <summary>
        /// Last mouse position of a drag-scroll, in window coordinates. OnMouseMove scrolls by the
        /// difference from it and then replaces it.
        /// </summary>
        Point scroll_pos;
        // マウスの動的イベント用タイマー
        DispatcherTimer timerSizeChange = null;
        /// <summary>
        /// Created on first use and then reused. ViewPicture_Tick stops it, so each Start gives one
        /// deferred redraw, and repeated ViewPicture calls made before it fires share that one
        /// tick.
        /// </summary>
        DispatcherTimer timerViewPicture = null;
        /// <summary>
        /// Non-null only while the half-second delay before a GIF starts animating is pending.
        /// ViewPicture_Tick creates it only when it is null, and its tick sets it back to null.
        /// </summary>
        DispatcherTimer timerStartAnime = null;
        // 拡大縮小用データ
        Point ScaleCenter = new Point(-1, -1);
        /// <summary>
        /// Base of the scale slider's exponential mapping: scale = rate_slider_base_value raised to
        /// the slider value. Slider 0 gives 1.0, and each step of 40 (the slider's LargeChange,
        /// used once per wheel notch) multiplies the scale by about 1.096. The XAML range of -602
        /// to 1748 gives scales from about 0.25 to about 56.
        /// </summary>
        const double rate_slider_base_value = 1.0023052380778996;
        /// <summary>
        /// Cleared while ViewScale and ViewAngle set the sliders from code, so the ValueChanged
        /// handlers skip the rescale or rotation that those programmatic updates would otherwise
        /// trigger.
        /// </summary>
        bool isScaleSliderEnabled = true;
        bool isAngleSliderEnabled = true;
        // ヘルプ
        Help helpDlg = null;
        // ファイル監視
        System.IO.FileSystemWatcher watch = null;
        // 検索
        ImageSearch searcher = null;
        // アップフォルダー名
        internal string up_folder_name = "[↑]";

        /// <summary>
        /// Windows サムネイル・アイテムクラス
        /// </summary>
        public class ThumbData
        {
            /// <summary>ファイルサムネイル情報</summary>
            public ImageInfoData Info { get; set; } = new ImageInfoData();
            /// <summary>
            /// Backing field shared by DirName and Name: folder entries read it as DirName and file
            /// entries read it as Name.
            /// </summary>
            private string _name;

            /// <summary>
            /// フォルダー名
            /// </summary>
            public string DirName
            {
                get
                {
                    return _name;
                }
                set
                {
                    // The folder is renamed relative to the window's current folder. That folder
                    // is reached through the application's main window, because the item holds no
                    // reference to it.
                    MainWindow wnd = (MainWindow)Application.Current.MainWindow;

                    // An empty name is ignored, and so is the up-folder marker as a new name, so
                    // no folder takes the name that the DirList handlers read as "go to parent".
                    if( value == null || value == "" || value == wnd.up_folder_name )
                    {
                        return;
                    }

                    try
                    {
                        // Paths are rebuilt from data.path_pic_dir and the name, because Info.Path
                        // of a folder entry holds its icon URI and not the folder.
                        string path_org = wnd.data.path_pic_dir + "\\" + _name;
                        string path_new = wnd.data.path_pic_dir + "\\" + value;

                        // The move runs only when neither a folder nor a file already has the new
                        // name. _name changes only after Directory.Move succeeds, so on a failure
                        // the entry keeps showing the old name.
                        if( !Directory.Exists( path_new ) && !File.Exists( path_new ) )
                        {
                            Directory.Move( path_org, path_new );
                            _name = value;
                        }
                        else
                        {
                            MessageBox.Show( "既にフォルダーが存在します。変更はできません。", "フォルダー名変更", MessageBoxButton.OK );
                        }
                    }
                    catch( System.Exception e )
                    {
                        Util.ErrorDlg( "フォルダー名の変更に失敗しました", e );
                    }
                }
            }

            /// <summary>
            /// ファイル名
            /// </summary>
            public string Name
            {
                get
                {
                    return _name;
                }
                set
                {
                    // An empty name is ignored and leaves the file untouched.
                    if( value == null || value == "" )
                    {
                        return;
                    }

                    try
                    {
                        // The new name stays in the same folder as the current file; only the
                        // file-name part changes.
                        string path = System.IO.Path.GetDirectoryName( Info.Path ) + "\\" + value;
                        bool rename = false;

                        // An existing target is replaced only after the user confirms with OK. It
                        // is deleted first because File.Move does not overwrite. Cancel leaves
                        // both files and the entry unchanged. A change of letter case alone finds
                        // the file itself, which is moved without deleting anything.
                        if( File.Exists( path ) && !string.Equals( path, Info.Path, StringComparison.OrdinalIgnoreCase ) )
                        {
                            MessageBoxResult res = MessageBox.Show( "既にファイルが存在します。ファイルを置き換えしますか？", "ファイル名変更", MessageBoxButton.OKCancel );

                            if( res == MessageBoxResult.OK )
                            {
                                File.Delete( path );
                                rename = true;
                            }
                        }
                        else
                        {
                            rename = true;
                        }

                        if( rename )
                        {
                            File.Move( Info.Path, path );

                            MainWindow wnd = (MainWindow)Application.Current.MainWindow;

                            // Info.Path still holds the old path here, and that is how the entry
                            // is matched against the shown picture. The window reopens the file
                            // under its new path before Info.Path is updated.
                            if( Info.Path == wnd.data.path_pic )
                            {
                                wnd.OpenPicture( path );
                                wnd.ViewPicture();
                            }

                            // The entry is updated only after the move succeeded. An exception
                            // skips these lines and shows the error dialog instead.
                            Info.Path = path;
                            _name = value;
                        }
                    }
                    catch( System.Exception e )
                    {
                        Util.ErrorDlg( "ファイル名の変更に失敗しました", e );
                    }
                }
            }

            /// <summary>
            /// 設定
            /// </summary>
            public bool SetUpDir( string name )
            {
                // アップフォルダーのアイコンファイル
                const string updir_icon_file = "/SimpleViewer;component/icon/folder_y_up2.ico";

                // Info.Path gets a pack URI of the up-folder icon, which the DirList item template
                // binds as its image. The name is the marker string that the DirList handlers test
                // for.
                Info.Path = updir_icon_file;
                _name = name;

                return true;
            }

            /// <summary>
            /// 設定
            /// </summary>
            public bool SetDir( string path )
            {
                // フォルダーのアイコンファイル
                const string dir_icon_file = "/SimpleViewer;component/icon/folder_y.ico";

                // Only the last path segment is kept as the display name; for example
                // 'C:\pics\cats' gives 'cats'. Info.Path gets the folder icon URI.
                Info.Path = dir_icon_file;
                _name = System.IO.Path.GetFileName( path );

                return true;
            }

            /// <summary>
            /// 設定
            /// </summary>
            public bool Set( string path )
            {
                // A file entry keeps its full path, which the open, delete, move, copy and
                // property handlers read. The name shown is its file name. Each of the three Set
                // methods returns true, so the callers' checks never drop an entry.
                Info.Path = path;
                _name = System.IO.Path.GetFileName( path );

                return true;
            }
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public MainWindow()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 開始処理
        /// </summary>
        private void OnLoad( object sender, RoutedEventArgs age )
        {
            // デバッグ表示ボタンは通常は非表示に設定
            DebugCtrls.Visibility = Visibility.Collapsed;

            // 検索結果リストは初期状態を非表示
            SearchListView.Hide( true );


            // アプリケーション設定読み込み
            this.isSaveWndSize = Properties.Settings.Default.bSaveWndSize;
            // Saved options are restored before any picture is opened, so pic_view_mode is already
            // in effect for the first ViewPicture.
            this.isSaveDockCtrlLayout = Properties.Settings.Default.bSaveDockCtrlLayout;
            isSynchroList = Properties.Settings.Default.bSynchroList;
            data.pic_view_mode = Properties.Settings.Default.PicViewMode;

            // ウィンドウサイズ調整
            this.MaxWidth = SystemParameters.VirtualScreenWidth;
            // Capping the window at the virtual screen keeps a restored size from exceeding all
            // monitors combined.
            this.MaxHeight = SystemParameters.VirtualScreenHeight;

            // The saved size and position are applied only when that option is on; otherwise the
            // XAML defaults of 900 by 650 stay.
            if( isSaveWndSize )
            {
                this.MinWidth = Properties.Settings.Default.WndMinWidth;
                this.MinHeight = Properties.Settings.Default.WndMinHeight;
                this.Width = Properties.Settings.Default.WndIniWidth;
                this.Height = Properties.Settings.Default.WndIniHeight;
                this.Left = Properties.Settings.Default.WndIniPosX;
                this.Top = Properties.Settings.Default.WndIniPosY;
            }

            // 履歴 (存在するファイルのみ)
            data.history_list.Clear();
            // History slots whose files no longer exist are skipped, so the list is compacted: if
            // the file in slot 2 is gone, slot 3 becomes entry 2. The ten slots match the ten
            // history menu items.
            if( File.Exists( Properties.Settings.Default.HistoryFilePath1 ) ) data.history_list.Add( Properties.Settings.Default.HistoryFilePath1 );
            if( File.Exists( Properties.Settings.Default.HistoryFilePath2 ) ) data.history_list.Add( Properties.Settings.Default.HistoryFilePath2 );
            if( File.Exists( Properties.Settings.Default.HistoryFilePath3 ) ) data.history_list.Add( Properties.Settings.Default.HistoryFilePath3 );
            if( File.Exists( Properties.Settings.Default.HistoryFilePath4 ) ) data.history_list.Add( Properties.Settings.Default.HistoryFilePath4 );
            if( File.Exists( Properties.Settings.Default.HistoryFilePath5 ) ) data.history_list.Add( Properties.Settings.Default.HistoryFilePath5 );
            if( File.Exists( Properties.Settings.Default.HistoryFilePath6 ) ) data.history_list.Add( Properties.Settings.Default.HistoryFilePath6 );
            if( File.Exists( Properties.Settings.Default.HistoryFilePath7 ) ) data.history_list.Add( Properties.Settings.Default.HistoryFilePath7 );
            if( File.Exists( Properties.Settings.Default.HistoryFilePath8 ) ) data.history_list.Add( Properties.Settings.Default.HistoryFilePath8 );
            if( File.Exists( Properties.Settings.Default.HistoryFilePath9 ) ) data.history_list.Add( Properties.Settings.Default.HistoryFilePath9 );
            if( File.Exists( Properties.Settings.Default.HistoryFilePath10 ) ) data.history_list.Add( Properties.Settings.Default.HistoryFilePath10 );
            // Forces ViewMenuHistory to rebuild the menu the next time it is called.
            data.b_history_changed = true;

            // レンダリング
            data.render_mode = Properties.Settings.Default.RenderMode;
            // The saved scaling mode is applied to the image control at once; the render option
            // commands change it in the same way.
            RenderOptions.SetBitmapScalingMode( PicViewImage, data.render_mode );

            // ペインの状態を復帰させるため、画像ファイルを開いた後に以下処理実行

            DispatcherTimer to = new DispatcherTimer( DispatcherPriority.Normal );

            // A 1 ms dispatcher timer defers the rest of start-up until after Loaded. The layout
            // restore and the command-line file open therefore run once the window is in place.
            to.Interval = new TimeSpan( 0, 0, 0, 0, 1 );
            to.Tick += new EventHandler( OnLoad_Tick );
            to.Start();
        }

        /// <summary>
        /// Called for each pane while a saved layout is deserialized. It points the DirListView,
        /// PicFileListView and SearchListView fields at the restored objects, matched by ContentId,
        /// so later Show, Hide and Title calls act on the panes that are actually on screen.
        /// </summary>
        public void DeserializeLayoutAnchorableHundler( object o, Xceed.Wpf.AvalonDock.Layout.Serialization.LayoutSerializationCallbackEventArgs e )
        {
            if( e.Model.ContentId == "DirListViewID" )
            {
                DirListView = (Xceed.Wpf.AvalonDock.Layout.LayoutAnchorable)e.Model;
            }
            else if( e.Model.ContentId == "FileListViewID" )
            {
                PicFileListView = (Xceed.Wpf.AvalonDock.Layout.LayoutAnchorable)e.Model;
            }
            else if( e.Model.ContentId == "SearchListViewID" )
            {
                SearchListView = (Xceed.Wpf.AvalonDock.Layout.LayoutAnchorable)e.Model;
            }
        }

        /// <summary>
        /// ウィンドウ表示用
        /// </summary>
        private void OnLoad_Tick( object sender, EventArgs age )
        {
            // One-shot use: the timer is stopped first, so this tick runs a single time.
            DispatcherTimer to = (DispatcherTimer)sender;

            to.Stop();

            // DirListView 初期表示問題発生対応暫定処理
            DirListView.ToggleAutoHide();
            // The auto-hide toggle, hide and show run before any saved layout is loaded, so a
            // loaded layout still decides the final state of the panes.
            DirListView.Hide( true );
            DirListView.Show();
            DirListView.ToggleAutoHide();

            // ペイン起動時表示状態復帰処理
            if( isSaveDockCtrlLayout )
            {
                // The layout is restored only when that option is on. The callback rebinds the
                // pane fields to the deserialized panes.
                AvalonDockLayoutUtil.LoadLayout( _dockingManager, AvalonDockLayoutUtil.LayoutFileName, new AvalonDockLayoutUtil.DeserializeLayoutHundler( DeserializeLayoutAnchorableHundler ) );
            }

            // コマンドライン引数
            string path = App.CommandLineArgs( 1 );

            // A path given on the command line is opened first. On success the lists are built and
            // the picture is shown, in that order, because GetFileList reads the folder set by
            // OpenPicture and the redraw selects the file in the list.
            if( !String.IsNullOrEmpty( path ) )
            {
                if( OpenPicture( path ) )
                {
                    GetFileList();
                    ViewPicture();
                }
                else
                {
                    Util.ErrorDlg( "画像ファイルの読み込みに失敗しました。:" + path );
                }
            }
            // 履歴メニュー
            ViewMenuHistory();

            // 起動処理終了
            isInitFinished = true;
        }

        /// <summary>
        /// アプリケーション終了処理
        /// </summary>
        private void OnClosing( object sender, System.ComponentModel.CancelEventArgs age )
        {
            // 検索中の場合は緊急停止
            if( searcher != null )
            {
                // A running similarity search is stopped before the settings are saved.
                searcher.EmergencyStop();
            }

            // アプリケーションデータを復帰用に記憶
            Properties.Settings.Default.bSaveWndSize = this.isSaveWndSize;
            // The option flags are saved whether or not size saving is on; only the size and
            // position depend on that option.
            Properties.Settings.Default.bSaveDockCtrlLayout = this.isSaveDockCtrlLayout;
            Properties.Settings.Default.bSynchroList = this.isSynchroList;
            Properties.Settings.Default.PicViewMode = this.data.pic_view_mode;
            Properties.Settings.Default.RenderMode = this.data.render_mode;

            // ウィンドウサイズ記憶
            if( isSaveWndSize )
            {
                // Size, position and minimum size are stored only when size saving is on. When it
                // is off, the settings keep whatever values were stored earlier.
                Properties.Settings.Default.WndMinWidth = this.MinWidth;
                Properties.Settings.Default.WndMinHeight = this.MinHeight;
                Properties.Settings.Default.WndIniWidth = this.Width;
                Properties.Settings.Default.WndIniHeight = this.Height;
                Properties.Settings.Default.WndIniPosX = this.Left;
                Properties.Settings.Default.WndIniPosY = this.Top;
            }

            // 履歴
            Properties.Settings.Default.HistoryFilePath1 = ( data.history_list.Count >= 1 ) ? data.history_list[0] : "";
            // Positions beyond the history's length are written as empty strings. On the next
            // start File.Exists is false for them, so they are skipped.
            Properties.Settings.Default.HistoryFilePath2 = ( data.history_list.Count >= 2 ) ? data.history_list[1] : "";
            Properties.Settings.Default.HistoryFilePath3 = ( data.history_list.Count >= 3 ) ? data.history_list[2] : "";
            Properties.Settings.Default.HistoryFilePath4 = ( data.history_list.Count >= 4 ) ? data.history_list[3] : "";
            Properties.Settings.Default.HistoryFilePath5 = ( data.history_list.Count >= 5 ) ? data.history_list[4] : "";
            Properties.Settings.Default.HistoryFilePath6 = ( data.history_list.Count >= 6 ) ? data.history_list[5] : "";
            Properties.Settings.Default.HistoryFilePath7 = ( data.history_list.Count >= 7 ) ? data.history_list[6] : "";
            Properties.Settings.Default.HistoryFilePath8 = ( data.history_list.Count >= 8 ) ? data.history_list[7] : "";
            Properties.Settings.Default.HistoryFilePath9 = ( data.history_list.Count >= 9 ) ? data.history_list[8] : "";
            Properties.Settings.Default.HistoryFilePath10 = ( data.history_list.Count >= 10 ) ? data.history_list[9] : "";

            // ドック情報記憶
            this.PicFileListView.Title = "ファイル一覧";
            // Titles are reset to their plain text before saving, so the file count and hit count
            // added at run time never end up in the stored layout.
            this.SearchListView.Title = "検索結果";
            if( isSaveDockCtrlLayout )
            {
                BELVAVIO.LayoutLib.AvalonDockLayoutUtil.SaveLayout( _dockingManager, AvalonDockLayoutUtil.LayoutFileName );
            }

            // アプリケーションデータ保存
            Properties.Settings.Default.Save();

            // ヘルプウィンドウを閉じる
            if( helpDlg != null )
            {
                // The help window is closed together with the main window.
                helpDlg.Close();
            }

            if( debug_info != null )
            {
                debug_info.Finish();
            }
        }

        /// <summary>
        /// ファイルドロップ
        /// </summary>
        private void OnFileDrop( object sender, DragEventArgs age )
        {
            // Only the first dropped path is tried. A drop that carries no file list makes GetData
            // return null, and the drop is ignored.
            string[] files = age.Data.GetData( DataFormats.FileDrop, true ) as string[];

            if( files != null )
            {
                if( OpenPicture( files[0] ) )
                {
                    GetFileList();
                    ViewPicture();
                }
                else
                {
                    Util.ErrorDlg( "画像ファイルの読み込みに失敗しました。" );
                }
            }
        }

        /// <summary>
        /// ウィンドウサイズ変更処理
        /// </summary>
        private void OnSizeChanged( object sender, SizeChangedEventArgs age )
        {
            // Resizes are ignored during start-up and while no picture is loaded.
            if( isInitFinished )
            {
                if( data.isPicEnabled )
                {
                    // タイマーで処理しないと、フルスクリーン表示などで、縮小表示しきれないことがある
                    if( timerSizeChange == null )
                    {
                        // Several SizeChanged events that arrive before the tick reuse this one
                        // timer, so a single rescale follows them.
                        timerSizeChange = new DispatcherTimer( DispatcherPriority.Normal );
                        timerSizeChange.Interval = new TimeSpan( 0, 0, 0, 0, 1 );
                        timerSizeChange.Tick += new EventHandler( PicViewSizeChange_Tick );
                    }
                    timerSizeChange.Start();
                }
            }
        }

        /// <summary>
        /// ウィンドウサイズ変更処理
        /// </summary>
        private void PicViewSizeChange_Tick( object sender, EventArgs age )
        {
            // The timer is stopped first, so one burst of resizes gives a single rescale.
            DispatcherTimer to = (DispatcherTimer)sender;

            to.Stop();

            // Only fit-to-window mode rescales on resize; the other modes keep the current zoom.
            if( data.pic_view_mode == ViewMode.FitWinddow )
            {
                // ウィンドウのリサイズに合わせて、表示を縮小
                double ratew, rateh;

                // The smaller of the two ratios makes the whole image fit. Example: an 800x600
                // viewport and a 1600x900 image give 0.5 and 0.667, so ScaleRate becomes 0.5 and
                // the shown size 800x450. A 400x300 image in the same viewport gets 2.0, so a
                // small image is enlarged as well.
                ratew = PicView.ViewportWidth / data.img_w;
                rateh = PicView.ViewportHeight / data.img_h;
                data.ScaleRate = ( ratew < rateh ) ? ratew : rateh;
                data.img_rw = (int)( data.img_w * data.ScaleRate );
                data.img_rh = (int)( data.img_h * data.ScaleRate );

                // The rotation is dropped because the redraw below clears the render transform
                // anyway.
                data.RotateAngle = 0;

                // Redraws at once instead of going through ViewPicture. Passing this timer as
                // sender does no harm, because ViewPicture_Tick only stops it.
                ViewPicture_Tick( sender, age );
            }
        }

        /// <summary>
        /// Picture を表示
        /// </summary>
        private bool OpenPicture( string path )
        {
            // Decoding is tried in two ways. The format is first guessed from the path and the
            // file is decoded with ImageFileFormat; if that throws or yields no decoder,
            // ImageLib.LoadImage is tried. Both are asked for OnLoad caching, under which WPF
            // decodes the image when it is created.
            BitmapSource source = null;
            ImageFileFormat.Type type = ImageFileFormat.GetFileFormatType( path );

            // 画像ファイルを開く
            BitmapDecoder decoder;
            try
            {
                decoder = ImageFileFormat.DecodeImage( type, path, BitmapCreateOptions.None, BitmapCacheOption.OnLoad );
            }
            catch
            {
                decoder = null;
            }

            if( decoder == null )
            {
                source = ImageLib.LoadImage( path, BitmapCacheOption.OnLoad );
            }
            else
            {
                // With a decoder, the first frame becomes the picture. The decoder is kept as
                // well, so GIF frames stay reachable for animation and for frame-exact copy and
                // save.
                source = decoder.Frames[0];
            }

            // When neither way yields an image, false is returned before any state changes, so the
            // previous picture, path and watcher stay as they were.
            if( source == null )
            {
                return false;
            }

            // Picture 更新
            data.SetPath( path );
            // The path is recorded before the image data, and the folder watcher below reads
            // data.path_pic_dir after this update.
            UpdatePicture( type, source, decoder );

            // ファイル監視開始
            watch?.Dispose();
            // A new watcher replaces the previous one, which is disposed, for the picture's
            // folder. It watches writes, file names and folder names, and its handlers only mark
            // the lists stale.
            watch = new FileSystemWatcher();
            watch.Path = data.path_pic_dir;
            watch.NotifyFilter = NotifyFilters.LastWrite | NotifyFilters.FileName | NotifyFilters.DirectoryName;
            watch.Changed += new FileSystemEventHandler( OnDirChanged );
            watch.Created += new FileSystemEventHandler( OnDirChanged );
            watch.Deleted += new FileSystemEventHandler( OnDirChanged );
            watch.Renamed += new RenamedEventHandler( OnDirRenamed );
            watch.EnableRaisingEvents = true;

            return true;
        }

        /// <summary>
        /// Picture を更新
        /// </summary>
        private void UpdatePicture( ImageFileFormat.Type newType, BitmapSource newImg, BitmapDecoder newDecoder = null )
        {
            // Every picture replacement goes through here, handing AppData the image, its decoder
            // if any, and the current viewport size of the view.
            data.SetData( newType, newImg, newDecoder, PicView.ViewportWidth, PicView.ViewportHeight );
        }

        /// <summary>
        /// ファイル削除
        /// </summary>
        private bool DeleteFile( string path )
        {
            try
            {
                // Asks before deleting. The method returns true only when the user confirmed and
                // File.Delete did not throw, so callers refresh the lists only in that case.
                MessageBoxResult res = MessageBox.Show( "ファイルを削除しますか？\n : " + path, "確認", MessageBoxButton.OKCancel, MessageBoxImage.Question );

                if( res == MessageBoxResult.OK )
                {
                    File.Delete( path );
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch( System.Exception e )
            {
                Util.ErrorDlg( "ファイルの削除に失敗しました", e );
                return false;
            }
        }

        /// <summary>
        /// ファイル移動
        /// </summary>
        internal static bool MoveFileTo( string from, string to )
        {
            try
            {
                // Shows the error and returns false when File.Move throws, for example when the
                // target already exists.
                File.Move( from, to );
                return true;
            }
            catch( System.Exception e )
            {
                Util.ErrorDlg( "ファイルの移動に失敗しました", e );
                return false;
            }
        }

        /// <summary>
        /// ファイルコピー
        /// </summary>
        internal static bool CopyFileTo( string from, string to )
        {
            try
            {
                // File.Copy is called without overwrite, so copying onto an existing name fails
                // with an error dialog and false.
                File.Copy( from, to );
                return true;
            }
            catch( System.Exception e )
            {
                Util.ErrorDlg( "ファイルのコピーに失敗しました", e );
                return false;
            }
        }

        /// <summary>
        /// 表示ディレクトリ変更
        /// </summary>
        private void ChangeDirectory( string path_dir )
        {
            // A missing folder is ignored. Otherwise the lists are rebuilt for that folder, and
            // the first file in sorted order that decodes is opened and shown; files that fail to
            // decode are skipped.
            if( Directory.Exists( path_dir ) )
            {
                data.path_pic_dir = path_dir;

                // GetFileList reads data.path_pic_dir, which is why the folder is set first.
                GetFileList();

                if( data.file_list != null )
                {
                    int count = data.file_list.Count(), c;

                    for( c = 0; c < count; c++ )
                    {
                        if( OpenPicture( data.file_list[c] ) )
                        {
                            ViewPicture();
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// ファイルリスト取得
        /// </summary>
        private void GetFileList()
        {
            // When data.isExecuteCtrl is false, both lists and their bindings are cleared instead
            // of being read from disk.
            if( !data.isExecuteCtrl )
            {
                data.dir_list = null;
                DirList.DataContext = null;
                data.file_list = null;
                PicFileList.DataContext = null;
            }
            else
            {
                try
                {
                    // ディレクトリリスト取得
                    data.dir_list = Directory.GetDirectories( data.path_pic_dir, "*", SearchOption.TopDirectoryOnly );
                    // Folders and files are sorted with FileNameComparer. Navigation and the
                    // first-file choice in ChangeDirectory follow this order.
                    Array.Sort<String>( data.dir_list, new FileNameComparer() );

                    CollectionViewSource DirCollectionView = new CollectionViewSource();
                    ObservableCollection<ThumbData> DirItems = new ObservableCollection<ThumbData>();

                    // リストに１つ上のフォルダーを一番上に追加する
                    ThumbData upDir = new ThumbData();

                    // The up-folder marker entry goes first, so index 0 of DirList stands for the
                    // parent folder.
                    if( upDir.SetUpDir( up_folder_name ) )
                        DirItems.Add( upDir );

                    // リスト作成
                    for( int i = 0; i < data.dir_list.Count(); i++ )
                    {
                        string path = data.dir_list[i];
                        ThumbData thumbData = new ThumbData();

                        // Subfolders follow in sorted order; only the top level of the current
                        // folder is listed.
                        if( thumbData.SetDir( path ) )
                            DirItems.Add( thumbData );
                    }

                    // バインド
                    DirCollectionView.Source = DirItems;
                    // The list binds to a new CollectionViewSource each time. The XAML's
                    // ItemsSource "{Binding}" picks up the new DataContext, and the selection is
                    // cleared.
                    DirList.DataContext = DirCollectionView;
                    DirList.SelectedIndex = -1;
                    // The folder list's tooltip shows the current folder path.
                    DirList.ToolTip = data.path_pic_dir;


                    //-----------------
                    //移動メニュー
                    //-----------------
                    FileListCMenuMoveFile.Items.Clear();

                    // The move submenu is rebuilt from scratch. Each target item carries its
                    // destination folder in ToolTip, and FileList_Menu_OnSendFile and
                    // FileList_Menu_OnCopyFile read it to build the target path, so ToolTip must
                    // stay the plain folder string.
                    MenuItem myMenu_moveChildItem = new MenuItem();
                    string dirPath;

                    // 移動メニュー　上のフォルダー
                    try
                    {
                        // The parent-folder item comes first. It is filled in only when the parent
                        // exists, and an exception while checking disables it.
                        dirPath = Path.GetDirectoryName( data.path_pic_dir );
                        if( Directory.Exists( dirPath ) )
                        {
                            myMenu_moveChildItem.Header = "１つ上のフォルダーへ移動";
                            myMenu_moveChildItem.ToolTip = dirPath;       //パス
                            myMenu_moveChildItem.Icon = ImageLib.LoadIcon( "/SimpleViewer;component/icon/folder_w_up.ico" ); //アイコン
                            myMenu_moveChildItem.Click += new RoutedEventHandler( FileList_Menu_OnSendFile );

                        }
                    }
                    catch
                    {
                        myMenu_moveChildItem.IsEnabled = false;
                    }
                    finally
                    {
                        // The parent item and a separator are added in finally, so they are
                        // present whether or not the check above threw.
                        FileListCMenuMoveFile.Items.Add( myMenu_moveChildItem );
                        FileListCMenuMoveFile.Items.Add( new Separator() );
                    }

                    // 移動メニュー　現在のフォルダー
                    for( int d = 0; d < data.dir_list.Count(); d++ )
                    {
                        try
                        {
                            string path = data.dir_list[d];
                            string dirName = Path.GetFileName( path );


                            myMenu_moveChildItem = new MenuItem();
                            // The path is rebuilt from the listed folder's parent and name, which
                            // gives the same path, and is checked again in case the folder
                            // vanished since listing. A failure just leaves that folder out of the
                            // menu.
                            dirPath = Path.GetDirectoryName( path ) + "\\" + dirName;
                            if( Directory.Exists( dirPath ) )
                            {
                                myMenu_moveChildItem.Header = "'" + dirName + "'フォルダーへ移動";
                                myMenu_moveChildItem.ToolTip = dirPath;       //パス
                                myMenu_moveChildItem.Icon = ImageLib.LoadIcon( "/SimpleViewer;component/icon/folder_w.ico" ); //アイコン
                                myMenu_moveChildItem.Click += new RoutedEventHandler( FileList_Menu_OnSendFile );

                                FileListCMenuMoveFile.Items.Add( myMenu_moveChildItem );
                            }
                        }
                        catch
                        {
                        }
                    }


                    // The copy submenu mirrors the move submenu item for item and is wired to the
                    // copy handler instead.
                    FileListCMenuCopyFile.Items.Clear();

                    // コピーメニュー　上のフォルダー
                    myMenu_moveChildItem = new MenuItem();
                    try
                    {
                        dirPath = Path.GetDirectoryName( data.path_pic_dir );
                        if( Directory.Exists( dirPath ) )
                        {
                            myMenu_moveChildItem.Header = "１つ上のフォルダーへコピー";
                            myMenu_moveChildItem.ToolTip = dirPath;       //パス
                            myMenu_moveChildItem.Icon = ImageLib.LoadIcon( "/SimpleViewer;component/icon/folder_w_up.ico" ); //アイコン
                            myMenu_moveChildItem.Click += new RoutedEventHandler( FileList_Menu_OnCopyFile );
                        }
                    }
                    catch
                    {
                        myMenu_moveChildItem.IsEnabled = false;
                    }
                    finally
                    {
                        FileListCMenuCopyFile.Items.Add( myMenu_moveChildItem );
                        FileListCMenuCopyFile.Items.Add( new Separator() );
                    }

                    // コピーメニュー　現在のフォルダー
                    for( int d = 0; d < data.dir_list.Count(); d++ )
                    {
                        try
                        {
                            string path = data.dir_list[d];
                            string dirName = Path.GetFileName( path );


                            myMenu_moveChildItem = new MenuItem();
                            dirPath = Path.GetDirectoryName( path ) + "\\" + dirName;
                            if( Directory.Exists( dirPath ) )
                            {
                                myMenu_moveChildItem.Header = "'" + dirName + "'フォルダーへコピー";
                                myMenu_moveChildItem.ToolTip = dirPath;       //パス
                                myMenu_moveChildItem.Icon = ImageLib.LoadIcon( "/SimpleViewer;component/icon/folder_w.ico" ); //アイコン
                                myMenu_moveChildItem.Click += new RoutedEventHandler( FileList_Menu_OnCopyFile );

                                FileListCMenuCopyFile.Items.Add( myMenu_moveChildItem );
                            }
                        }
                        catch
                        {
                        }
                    }

                    // ファイルリスト取得
                    data.file_list = Directory.GetFiles( data.path_pic_dir, "*.*", SearchOption.TopDirectoryOnly );
                    // All files are listed, not only images; the navigation commands skip those
                    // that fail to decode.
                    Array.Sort<String>( data.file_list, new FileNameComparer() );

                    CollectionViewSource FileCollectionView = new CollectionViewSource();
                    ObservableCollection<ThumbData> FileItems = new ObservableCollection<ThumbData>();

                    // リスト作成
                    for( int i = 0; i < data.file_list.Count(); i++ )
                    {
                        string path = data.file_list[i];
                        ThumbData thumbData = new ThumbData();

                        if( thumbData.Set( path ) )
                            FileItems.Add( thumbData );
                    }

                    // バインド
                    FileCollectionView.Source = FileItems;
                    PicFileList.DataContext = FileCollectionView;

                    // The pane title shows the number of listed entries, for example "ファイル一覧
                    // (12)". OnClosing resets it before the layout is saved.
                    this.PicFileListView.Title = "ファイル一覧 (" + FileItems.Count + ")";
                }
                catch( Exception )
                {
                }
            }

            // The stale flag is cleared even when listing threw and the exception was swallowed
            // above, so a failed listing is not retried until the watcher fires again.
            isFileList = false;
        }

        /// <summary>
        /// ファイルリスト メニュー「ファイルを移動」
        /// </summary>
        private void FileList_Menu_OnSendFile( object sender, RoutedEventArgs age )
        {
            // Acts on the selected file; the clicked menu item's ToolTip holds the destination
            // folder.
            var item = (ThumbData)PicFileList.SelectedItem;

            if( item != null )
            {
                // Example: ToolTip 'D:\pics\cats' and entry 'a.png' give 'D:\pics\cats\a.png'.
                string path = ( ( sender as MenuItem ).ToolTip as string ) + "\\" + item.Name;

                if( MoveFileTo( item.Info.Path, path ) == true )
                {
                    isFileList = true;

                    // When the moved file is the picture on screen, it is reopened at its new
                    // place first, so data holds its new path before the lists are rebuilt.
                    if( item.Name == data.path_pic_name )
                    {
                        OpenPicture( path );
                    }

                    GetFileList();
                    ViewPicture();
                }
            }
        }

        /// <summary>
        /// ファイルリスト メニュー「ファイルをコピー」
        /// </summary>
        private void FileList_Menu_OnCopyFile( object sender, RoutedEventArgs age )
        {
            var item = (ThumbData)PicFileList.SelectedItem;

            if( item != null )
            {
                string path = ( ( sender as MenuItem ).ToolTip as string ) + "\\" + item.Name;

                // Copies the selected file into the folder named in the menu item's ToolTip. The
                // lists are not rebuilt, because the current folder does not change.
                CopyFileTo( item.Info.Path, path );
            }
        }

        /// <summary>
        /// Picture を表示
        /// </summary>
        private void ViewPicture()
        {
            // The redraw is deferred: this only starts a shared 1 ms timer. Callers can therefore
            // update data and the lists first, and the display catches up once the dispatcher runs
            // the tick.
            if( timerViewPicture == null )
            {
                timerViewPicture = new DispatcherTimer( DispatcherPriority.Normal );
                timerViewPicture.Interval = new TimeSpan( 0, 0, 0, 0, 1 );
                timerViewPicture.Tick += new EventHandler( ViewPicture_Tick );
            }
            timerViewPicture.Start();
        }

        /// <summary>
        /// Picture を表示
        /// </summary>
        private void ViewPicture_Tick( object sender, EventArgs age )
        {
            DispatcherTimer to = (DispatcherTimer)sender;

            // Stopping first makes the tick a one-shot redraw.
            to.Stop();

            // The view is cleared to a blank 1x1 element with no transform before anything else.
            // With no picture, or if setting the source throws below, the old picture is not left
            // on screen.
            PicViewImage.Source = null;
            PicViewImage.RenderTransform = null;
            PicViewImage.Width = 1;
            PicViewImage.Height = 1;

            // ファイルが開いていなければ何もしない
            if( !data.isPicEnabled )
            {
                return;
            }

            // Picture View の動作状態に応じた処理
            switch( data.pic_view_mode )
            {
                case ViewMode.Normal:
                    break;

                case ViewMode.FitWinddow:
                    // ウィンドウのリサイズは、縮小のみ
                    break;

                // Fit-to-picture mode restores the window from maximized and sizes it so the
                // viewport is 5 pixels larger than the shown image. Example: a 900-wide window
                // with a 680-wide viewport has 220 of chrome, so a 400-wide image makes the window
                // 5 + 400 + 220 = 625 wide.
                case ViewMode.FitPicture:
                    // ウィンドウのリサイズ
                    this.WindowState = WindowState.Normal;

                    double wx, wy;
                    try
                    {
                        wx = PicView.ViewportWidth;
                        wy = PicView.ViewportHeight;
                        this.Width = 5 + data.img_rw + (int)( this.Width - wx );
                        this.Height = 5 + data.img_rh + (int)( this.Height - wy );
                    }
                    catch
                    {
                    }
                    break;

                default:
                    break;
            }

            // 画像の表示サイズを設定
            PicViewImage.Width = data.img_rw;
            // The element size is the scaled size in img_rw and img_rh. With Stretch Fill in the
            // XAML the bitmap is stretched to that size, and this is how zoom is drawn.
            PicViewImage.Height = data.img_rh;

            // Picture の表示
            try
            {
                // アニメーション初期化
                PicViewImage.Initialize( null );
                // Initialize(null) drops any animation of the previous picture before the new
                // source is set.
                PicAnimeFrameTxt.Text = "";

                PicViewImage.Source = data.img;

                // A GIF starts animating after a 500 ms delay, so the still first frame is shown
                // first. The timer is created only when none is pending, and the lambda reads data
                // when it fires, so quickly paging through GIFs animates whichever picture is
                // current at that moment.
                if( data.type == ImageFileFormat.Type.Gif && timerStartAnime == null )
                {
                    timerStartAnime = new DispatcherTimer( DispatcherPriority.Normal );
                    timerStartAnime.Interval = new TimeSpan( 0, 0, 0, 0, 500 );
                    timerStartAnime.Tick += ( s, a ) =>
                    {
                        DispatcherTimer to2 = (DispatcherTimer)s;

                        to2.Stop();
                        timerStartAnime = null;

                        // アニメーション開始
                        if( data.type == ImageFileFormat.Type.Gif && data.decoder != null )
                        {
                            // The type and decoder are checked again because the picture may have
                            // changed during the delay. The frame count is taken from the decoder
                            // only when the control reports that it is animating.
                            PicViewImage.Initialize( (GifBitmapDecoder)data.decoder );

                            if( PicViewImage.isAnimation )
                            {
                                data.img_frames = data.decoder.Frames.Count;
                                PicAnimeFrameTxt.Text = "Play... [ " + data.img_frames + " frames. ]";
                            }
                        }
                    };

                    timerStartAnime.Start();
                }
            }
            catch( Exception )
            {
            }

            // UI更新
            ViewMenuHistory();
            // The window title, name box, scroll position, size labels, zoom and angle controls
            // and the list selection are refreshed after the picture is set; scrolling returns to
            // the top-left.
            ViewTitle();
            ViewName();
            ViewScrollPos( 0, 0 );
            ViewPicSize();
            ViewScaledPicSize();
            // Normal mode shows the slider at scale 1 and the fit modes at data.ScaleRate.
            // ViewScale suppresses the slider handler, so this does not rescale the picture.
            switch( data.pic_view_mode )
            {
                case ViewMode.Normal:
                    ViewScale( 1 );
                    break;

                case ViewMode.FitWinddow:
                case ViewMode.FitPicture:
                    ViewScale( data.ScaleRate );
                    break;

                default:
                    break;
            }
            // The angle controls go back to 0, matching the render transform cleared above.
            ViewAngle( 0 );
            ViewPicFileListSelect();
        }

        /// <summary>
        /// 履歴メニュー表示
        /// </summary>
        private void ViewMenuHistory()
        {
            // The menu is rebuilt only when the history changed. The first Count items get a path
            // as header and are shown; the second loop empties and collapses the rest, up to the
            // ten items of the XAML menu.
            if( data.b_history_changed )
            {
                int c = 0;

                for( ; c < data.history_list.Count; c++ )
                {
                    MenuItem item = (MenuItem)MenuHistory.Items[c];

                    item.Header = data.history_list[c];
                    item.Visibility = Visibility.Visible;
                }
                for( ; c < 10; c++ )
                {
                    MenuItem item = (MenuItem)MenuHistory.Items[c];

                    item.Header = "";
                    item.Visibility = Visibility.Collapsed;
                }

                data.b_history_changed = false;
            }
        }

        /// <summary>
        /// タイトル表示
        /// </summary>
        private void ViewTitle()
        {
            // The full path of the picture goes into the window title.
            AppWnd.Title = "SimpleViewer -  " + data.path_pic;
        }

        /// <summary>
        /// 名称表示
        /// </summary>
        private void ViewName()
        {
            PicName.Text = data.path_pic_name;
        }

        /// <summary>
        /// スクロール位置表示
        /// </summary>
        private void ViewScrollPos( double ox, double oy )
        {
            // Offsets are in the ScrollViewer's content units, and the ScrollViewer coerces them
            // into its scrollable range.
            PicView.ScrollToHorizontalOffset( ox );
            PicView.ScrollToVerticalOffset( oy );
        }

        /// <summary>
        /// Scale 表示
        /// </summary>
        private void ViewScale( double scale )
        {
            // The label shows data.ScaleRate with two decimals, while the slider is set from the
            // given scale. Both updates run with isScaleSliderEnabled cleared, so
            // ChangedScaleSliderValue does not rescale.
            isScaleSliderEnabled = false;
            ScaleLabel.Text = (data.ScaleRate).ToString("#0.00");
            // This is the inverse of the slider mapping. Example: scale 2 gives ln 2 / 0.0023026,
            // about 301; scale 0.5 gives about -301.
            ScaleSlider.Value = Math.Log( scale ) / Math.Log( rate_slider_base_value );
            isScaleSliderEnabled = true;
        }

        /// <summary>
        /// 角度 表示
        /// </summary>
        private void ViewAngle( double angle )
        {
            isAngleSliderEnabled = false;
            // Angles above 180 are shown as their negative equivalent so they fit the -180..180
            // slider; for example 270 becomes -90.
            if( angle > 180 ) angle = angle - 360;
            AngleLabel.Text = angle.ToString( "##0" );
            AngleSlider.Value = angle;
            isAngleSliderEnabled = true;
        }

        /// <summary>
        /// Picture Size 表示
        /// </summary>
        private void ViewPicSize()
        {
            PicSize.Text = data.img_w.ToString( "###0" ) + "x" + data.img_h.ToString( "###0" );
        }

        /// <summary>
        /// Picture Scaled Size 表示
        /// </summary>
        private void ViewScaledPicSize()
        {
            ScaleSize.Text = data.img_rw.ToString( "###0" ) + "x" + data.img_rh.ToString( "###0" );
        }

        /// <summary>
        /// マウス位置 表示
        /// </summary>
        private void ViewMousePosition( Point point )
        {
            // The position is in the image element's coordinates, that is in displayed pixels and
            // not image pixels.
            this.MousePos.Text = "(" + point.X.ToString( "###0" ) + ", " + point.Y.ToString( "###0" ) + ")  ";
        }

        /// <summary>
        /// カラー 表示
        /// </summary>
        private void ViewMousePosColor( Point point )
        {
            // Chooses the bitmap to sample: the paused GIF frame, nothing while a GIF plays (the
            // readout then shows dashes), or data.img for still pictures.
            BitmapSource img = null;

            if( isPicAnimation )
            {
                if( isPicAnimationStoped )
                {
                    img = data.decoder.Frames[PicViewImage.FrameCurrent];
                }
            }
            else
            {
                img = data.img;

            }
            if( img == null )
            {
                ColorPanel.Background = Brushes.White;
                ColorR.Text = "R:---";
                ColorG.Text = "G:---";
                ColorB.Text = "B:---";
                ColorA.Text = "A:---";
            }
            else
            {
                // The point arrives already divided by ScaleRate, so it is in image pixels; the
                // pixel lookup itself is done by ImageLib.GetPixelColor.
                Color color = ImageLib.GetPixelColor( (int)point.X, (int)point.Y, img );

                ColorPanel.Background = new SolidColorBrush( color );
                ColorR.Text = String.Format( "R:{0}", color.R );
                ColorG.Text = String.Format( "G:{0}", color.G );
                ColorB.Text = String.Format( "B:{0}", color.B );
                ColorA.Text = String.Format( "A:{0}", color.A );
            }
        }

        /// <summary>
        /// ファイルリストの選択位置を移動する
        /// </summary>
        private void ViewPicFileListSelect()
        {
            // The current file is found by exact string comparison of full paths. When it is not
            // found, for example after a paste, the selection is cleared with -1.
            if( data.file_list != null )
            {
                int count = data.file_list.Count(), c, select = -1;

                for( c = 0; c < count; c++ )
                {
                    if( data.file_list[c] == data.path_pic )
                    {
                        select = c;
                        break;
                    }
                }

                PicFileList.SelectedIndex = select;

                // The selection is scrolled into view only when list synchronisation is on; the
                // selection itself is updated either way.
                if( isSynchroList )
                {
                    PicFileList.ScrollIntoView( PicFileList.SelectedItem );
                }
            }
        }

        /// <summary>
        /// ファイル履歴呼出し処理
        /// </summary>
        private void Execute_OpenHistoryFile( object sender, RoutedEventArgs age )
        {
            MenuItem menuItem = sender as MenuItem;

            // The menu item's header holds the full path that ViewMenuHistory put there.
            if( OpenPicture( menuItem.Header as String ) )
            {
                GetFileList();
                ViewPicture();
            }
            else
            {
                Util.ErrorDlg( "画像ファイルの読み込みに失敗しました" );
            }
        }

        /// <summary>
        /// [CommandBinding]この機能は、ウインドウがPicture情報を持つ場合のみ使用可能
        /// </summary>
        private void CanExecute_PicEnabled( object sender, CanExecuteRoutedEventArgs age )
        {
            // Enables the picture commands only while data holds a picture; WPF queries this for
            // every command bound to it.
            age.CanExecute = data.isPicEnabled;
        }

        //--------------------------------------------------------------
        // [ファイルメニュー]
        //--------------------------------------------------------------
        /// <summary>
        /// [OpenCommandBinding]ファイルを開く処理
        /// </summary>
        private void Executed_Command_Open( object sender, ExecutedRoutedEventArgs age )
        {
            OpenFileDialog dlg = new OpenFileDialog();

            dlg.FileName = "";
            // The first filter lists common image extensions and the second lists all files;
            // OpenPicture decides whether a file can actually be read.
            dlg.Filter = "画像ファイル (.bmp;.jpg;.jpeg;.png;.gif;.tiff;.wmp;.ico)|*.bmp;*.jpg;*.jpeg;*.png;*.gif;*.tiff;*.wmp;*.ico|すべてのファイル (*.*)|*.*";

            if( dlg.ShowDialog() == true )
            {
                if( OpenPicture( dlg.FileName ) )
                {
                    GetFileList();
                    ViewPicture();
                }
                else
                {
                    Util.ErrorDlg( "画像ファイルの読み込みに失敗しました" );
                }
            }
        }

        /// <summary>
        /// [SaveAsCommandBinding]ファイルを別名で保存する処理
        /// </summary>
        private void Executed_Command_SaveAs( object sender, ExecutedRoutedEventArgs age )
        {
            SaveFileDialog dlg = new SaveFileDialog();

            dlg.AddExtension = true;
            dlg.Filter = "Bitmap Files|*.bmp|Jpeg Files|*.jpg;*.jpeg|PNG Files|*.png|GIF Files|*.gif|TIFF Files|*.tiff|WMP Files|*.wmp|All Files|*.*";
            // FilterIndex is 1-based, so 2 preselects the JPEG filter, which matches the .jpg
            // default extension.
            dlg.FilterIndex = 2;
            dlg.DefaultExt = ".jpg";

            if( dlg.ShowDialog() == true )
            {
                try
                {
                    string path = dlg.FileName;
                    // The output format is derived from the extension of the chosen file name.
                    ImageFileFormat.Type type = ImageFileFormat.GetFileFormatType( path );

                    if( data.decoder != null )
                    {
                        // With a paused animation and a non-GIF target, only the frame on screen
                        // is written. Otherwise all decoder frames are passed, which for a
                        // single-frame file is just that frame.
                        if( type != ImageFileFormat.Type.Gif && isPicAnimationStoped )
                        {
                            ImageFileFormat.EncodeImage( type, path, data.decoder.Frames[PicViewImage.FrameCurrent] );
                        }
                        else
                        {
                            ImageFileFormat.EncodeImage( type, path, data.decoder.Frames );
                        }
                    }
                    else
                    {
                        // Pictures without a decoder, such as pasted or converted images, are
                        // written from data.img.
                        ImageFileFormat.EncodeImage( type, path, data.img );
                    }

                    // ファイルを開く
                    if( data.path_pic == data.path_none )
                    {
                        // A picture that had no file (data.path_none) is reopened from the file
                        // just saved, so it gets a path and a folder listing.
                        OpenPicture( path );
                        GetFileList();
                        ViewPicture();
                    }
                }
                catch( Exception e )
                {
                    Util.ErrorDlg( "ファイルの保存に失敗", e );
                }
            }
        }

        /// <summary>
        /// [DeleteCommandBinding]ファイルを削除する処理
        /// </summary>
        private void Executed_Command_Delete( object sender, ExecutedRoutedEventArgs age )
        {
            // After a confirmed delete the folder is reloaded and its first readable file is
            // opened, since the deleted picture can no longer be shown.
            if( DeleteFile( data.path_pic ) == true )
            {
                ChangeDirectory( data.path_pic_dir );
                ViewPicture();
            }
        }

        /// <summary>
        /// [PropertyCommandBinding]ファイルのプロパティを開く処理
        /// </summary>
        private void Executed_Command_Property( object sender, ExecutedRoutedEventArgs age )
        {
            //プロパティウィンドウの表示
            // Opens the shell properties sheet for the current file, without an owner window.
            SHObjectProperties( IntPtr.Zero, SHOP_FILEPATH, data.path_pic, string.Empty );
        }

        /// <summary>
        /// [CloseCommandBinding]アプリケーションを終了する処理
        /// </summary>
        private void Executed_Command_Close( object sender, ExecutedRoutedEventArgs age )
        {
            this.Close();
        }

        //--------------------------------------------------------------
        // [ツールメニュー]
        //--------------------------------------------------------------
        /// <summary>
        /// [CommandBinding]この機能は、ツール(検索中を除く)機能が有効時のみ使用可能
        /// </summary>
        private void CanExecute_Command_Search( object sender, CanExecuteRoutedEventArgs age )
        {
            // Search is offered only while a picture is loaded and no search is running.
            age.CanExecute = ( data.isPicEnabled && searcher == null );
        }

        /// <summary>
        /// [SearchCommandBinding]サムネイル検索
        /// </summary>
        private void Executed_Command_Search( object sender, ExecutedRoutedEventArgs age )
        {
            SearchDlg dlg = new SearchDlg();

            dlg.Owner = this;

            // The dialog gets the current picture and folder; cancelling or closing it ends the
            // command here.
            bool? result = dlg.ShowDialog( data.img, data.path_pic_dir );

            if( ( result == null ) || ( result == false ) )
            {
                return;
            }

            // The previous cursor override is kept so it can be restored after the search.
            Cursor cursor = Mouse.OverrideCursor;

            Mouse.OverrideCursor = Cursors.Wait;

            if( searcher == null )
            {
                searcher = new ImageSearch();
                // The similarity from the dialog becomes a tolerance: 90 gives (100 - 90) / 100 =
                // 0.10, and 100 gives 0.
                searcher.HitRate = ( 100.0 - dlg.Similarity.Value ) / 100.0;
                // Search runs synchronously on this thread and fills data.search_list. searcher is
                // set for the duration of this call, which disables the Find command and lets
                // OnClosing stop the search.
                searcher.Search( data.img, dlg.SearchDirPath.Text, ref data.search_list, this );
                searcher = null;

                ViewSearchList( data.search_list );
            }

            Mouse.OverrideCursor = cursor;
            // A beep signals the end of the search.
            SystemSounds.Beep.Play();
        }

        /// <summary>
        /// 検索結果リスト表示
        /// </summary>
        private void ViewSearchList( ImageSearch.ResultType[] search_list )
        {
            // A null result list leaves the previous results and the pane as they are.
            if( search_list != null )
            {
                int hit_count = 0;

                // 検索結果リストの作成
                CollectionViewSource srcCollectionView = new CollectionViewSource();
                ObservableCollection<ThumbData> srcItems = new ObservableCollection<ThumbData>();

                for( int i = 0; i < search_list.Length; i++ )
                {
                    // Only hits are listed. The pane title shows their count, and the pane is
                    // shown even if it was hidden.
                    if( search_list[i].isHit )
                    {
                        ThumbData thumbData = new ThumbData();

                        if( thumbData.Set( search_list[i].Path ) )
                        {
                            srcItems.Add( thumbData );
                            hit_count++;
                        }
                    }
                }

                // バインド
                srcCollectionView.Source = srcItems;
                SearchList.DataContext = srcCollectionView;
                SearchList.SelectedIndex = -1;

                SearchListView.Title = "検索結果： ヒット " + hit_count.ToString() + " 件";
                SearchListView.Show();
            }
        }

        /// <summary>
        /// [BuldCommandBinding]画像ファイルの一括変換処理
        /// </summary>
        private void Executed_Command_Replace( object sender, ExecutedRoutedEventArgs age )
        {
            PicBulkConvertDlg dlg = new PicBulkConvertDlg();

            dlg.Owner = this;

            // The conversion dialog starts from the current folder. The conversion itself runs in
            // ExecuteConvert after the dialog closes with OK, under a wait cursor, with a beep on
            // success.
            bool? result = dlg.ShowDialog( data.path_pic_dir );

            if( ( result == null ) || ( result == false ) )
            {
                return;
            }

            Cursor cursor = Mouse.OverrideCursor;

            Mouse.OverrideCursor = Cursors.Wait;

            if( dlg.ExecuteConvert() )
            {
                SystemSounds.Beep.Play();
            }

            Mouse.OverrideCursor = cursor;
        }

        /// <summary>
        /// [CopyCommandBinding]画像ファイルをクリップボードにコピー
        /// </summary>
        private void Executed_Command_Copy( object sender, ExecutedRoutedEventArgs age )
        {
            // A paused animation copies the frame on screen; otherwise data.img is copied.
            if( isPicAnimationStoped )
            {
                Clipboard.SetImage( data.decoder.Frames[PicViewImage.FrameCurrent] );
            }
            else
            {
                Clipboard.SetImage( data.img );
            }
        }

        /// <summary>
        /// [PasteCommandBinding]画像またはファイルがクリップボードにある時に使用可能
        /// </summary>
        private void CanExecute_Command_Paste( object sender, CanExecuteRoutedEventArgs age )
        {
            // Paste is enabled while the clipboard holds a bitmap or a file list.
            age.CanExecute = Clipboard.ContainsImage() || Clipboard.ContainsFileDropList();
        }

        /// <summary>
        /// [PasteCommandBinding]画像ファイルをクリップボードから貼り付け
        /// </summary>
        private void Executed_Command_Paste( object sender, ExecutedRoutedEventArgs age )
        {
            // A bitmap takes precedence over a file list when both are present.
            if( Clipboard.ContainsImage() )
            {
                // クリップボードから画像データを取得し表示
                BitmapSource source = Clipboard.GetImage();

                if( source != null )
                {
                    Clipboard.SetImage( source );   // PC内に持っているイメージも取得できるため、何かをコピーしたら一度クリップボードへ格納する

                    source = Clipboard.GetImage();

                    if( source != null )
                    {
                        // A pasted image has no file: the path is set to data.path_none, the type
                        // to Unknown, and a clone of the clipboard bitmap is stored.
                        data.SetPath( data.path_none );
                        UpdatePicture( ImageFileFormat.Type.Unknown, source.Clone() );
                        GetFileList();
                        ViewPicture();
                    }
                }
            }
            else if( Clipboard.ContainsFileDropList() )
            {
                // クリップボードからファイル名を取得し開く
                string path = Clipboard.GetFileDropList()[0];

                // Only the first path of a copied file list is opened, and nothing is reported
                // when it fails to open.
                if( OpenPicture( path ) )
                {
                    GetFileList();
                    ViewPicture();
                }
            }
        }

        /// <summary>
        /// [NewWndCommandBinding]ファイルを別ウィンドウで表示する処理
        /// </summary>
        private void Executed_Command_NewWnd( object sender, ExecutedRoutedEventArgs age )
        {
            if( data.isPicEnabled )
            {
                try
                {
                    // Starts another process of this executable with the picture path as its
                    // argument, both passed through Util.DBL; the new window opens that path at
                    // start-up.
                    System.Diagnostics.Process.Start( Util.DBL( Util.ExePath ), Util.DBL( data.path_pic ) );
                }
                catch( Exception e )
                {
                    Util.ErrorDlg( "アプリケーションの起動に失敗しました", e );
                }
            }
        }

        /// <summary>
        /// [AppPaintCommandBinding]ペイントを起動し、表示中画像を編集する
        /// 表示している画像を引数に渡し、ペイントを起動する(ペイントが入っている前提)
        /// </summary>
        private void Executed_Command_AppPaint( object sender, ExecutedRoutedEventArgs age )
        {
            if( data.isPicEnabled )
            {
                try
                {
                    // Starts Paint by its command name MSPAINT with the picture path; a start
                    // failure shows an error dialog.
                    System.Diagnostics.Process.Start( "MSPAINT", Util.DBL( data.path_pic ) );
                }
                catch( Exception e )
                {
                    Util.ErrorDlg( "アプリケーションの起動に失敗しました", e );
                }
            }
        }

        //--------------------------------------------------------------
        // [画像操作メニュー]
        //--------------------------------------------------------------
        /// <summary>
        /// [TopImageCommandBinding]最初のファイルを開く処理
        /// </summary>
        private void Executed_Command_TopImage( object sender, ExecutedRoutedEventArgs age )
        {
            // Jumps to the first readable file before the current one: the scan runs from the top
            // and stops at the current file. Example: with [a.txt, b.jpg, c.jpg] and c shown,
            // a.txt fails and b.jpg opens; with b.jpg shown the scan reaches b and the command
            // beeps.
            if( data.isPicEnabled )
            {
                // ファイルリストを最新状態に更新
                if( isFileList )
                {
                    // Stale lists are rebuilt first, so navigation follows the folder's present
                    // contents.
                    GetFileList();
                }

                if( data.file_list != null )
                {
                    int count = data.file_list.Count(), c;

                    for( c = 0; c < count; c++ )
                    {
                        if( data.file_list[c] == data.path_pic )
                        {
                            break;
                        }
                        else
                        {
                            if( OpenPicture( data.file_list[c] ) )
                            {
                                ViewPicture();
                                return;
                            }
                        }
                    }
                }
            }

            // The beep is reached whenever nothing new was opened: no picture, no list, or the
            // current file is already the first readable one.
            SystemSounds.Beep.Play();
        }

        /// <summary>
        /// [EndImageCommandBinding]最後のファイルを開く処理
        /// </summary>
        private void Executed_Command_EndImage( object sender, ExecutedRoutedEventArgs age )
        {
            if( data.isPicEnabled )
            {
                // ファイルリストを最新状態に更新
                if( isFileList )
                {
                    GetFileList();
                }

                if( data.file_list != null )
                {
                    // Mirror of the first-image command: scans from the end down to the current
                    // file and opens the last readable file after it.
                    for( int c = data.file_list.Count() - 1 ; c >= 0; c-- )
                    {
                        if( data.file_list[c] == data.path_pic )
                        {
                            break;
                        }
                        else
                        {
                            if( OpenPicture( data.file_list[c] ) )
                            {
                                ViewPicture();
                                return;
                            }
                        }
                    }
                }
            }

            SystemSounds.Beep.Play();
        }

        /// <summary>
        /// [PrevImageCommandBinding]前のファイルを開く処理
        /// </summary>
        private void Executed_Command_PrevImage( object sender, ExecutedRoutedEventArgs age )
        {
            if( data.isPicEnabled )
            {
                // ファイルリストを最新状態に更新
                if( isFileList )
                {
                    GetFileList();
                }

                if( data.file_list != null )
                {
                    // endFlag records that the current file has been passed; after that, the first
                    // file that decodes, walking backwards, is opened. If the current file is not
                    // in the list, as with a pasted image, endFlag never becomes true and the
                    // command beeps.
                    bool endFlag = false;

                    for( int c = data.file_list.Count() - 1; c >= 0; c-- )
                    {
                        if( endFlag )
                        {
                            if( OpenPicture( data.file_list[c] ) )
                            {
                                ViewPicture();
                                return;
                            }
                        }
                        else
                        {
                            if( data.file_list[c] == data.path_pic )
                            {
                                endFlag = true;
                            }
                        }
                    }
                }
            }

            SystemSounds.Beep.Play();
        }

        /// <summary>
        /// [NextImageCommandBinding]次のファイルを開く処理
        /// </summary>
        private void Executed_Command_NextImage( object sender, ExecutedRoutedEventArgs age )
        {
            if( data.isPicEnabled )
            {
                // ファイルリストを最新状態に更新
                if( isFileList )
                {
                    GetFileList();
                }

                if( data.file_list != null )
                {
                    bool endFlag = false;
                    
                    // Same scheme walking forward: with [a.jpg, b.txt, c.jpg] and a shown, b.txt
                    // fails to decode and c.jpg opens.
                    for( int c = 0; c < data.file_list.Count(); c++ )
                    {
                        if( endFlag )
                        {
                            if( OpenPicture( data.file_list[c] ) )
                            {
                                ViewPicture();
                                return;
                            }
                        }
                        else
                        {
                            if( data.file_list[c] == data.path_pic )
                            {
                                endFlag = true;
                            }
                        }
                    }
                }
            }

            SystemSounds.Beep.Play();
        }

        /// <summary>
        /// [ReplaceNowRateCommandBinding]画像ファイルを置き換え(拡大/縮小)
        /// </summary>
        private void Executed_Command_ReplaceNowRate( object sender, ExecutedRoutedEventArgs age )
        {
            // Resamples data.img by the current zoom and makes the result the picture. Only the
            // image in memory changes; the file stays as it is until saved. Example: a 1000x800
            // image at ScaleRate 0.5 becomes 500x400.
            TransformedBitmap tb = new TransformedBitmap( data.img, new ScaleTransform( data.ScaleRate, data.ScaleRate ) );

            // The file type is kept but no decoder is passed, so GIF frames are not carried over.
            UpdatePicture( data.type, tb );
            ViewPicture();
        }

        /// <summary>
        /// [ReplaceCommandBinding]画像ファイルを置き換え(90)
        /// </summary>
        private void Executed_Command_ReplaceRotate90( object sender, ExecutedRoutedEventArgs age )
        {
            // Positive RotateTransform angles turn clockwise in WPF. TransformedBitmap accepts
            // rotations in steps of 90 degrees, which is what the three rotate commands use.
            TransformedBitmap tb = new TransformedBitmap( data.img, new RotateTransform( 90.0 ) );

            UpdatePicture( data.type, tb );
            ViewPicture();
        }

        /// <summary>
        /// [ReplaceCommandBinding]画像ファイルを置き換え(180)
        /// </summary>
        private void Executed_Command_ReplaceRotate180( object sender, ExecutedRoutedEventArgs age )
        {
            // Turns the bitmap upside down; width and height stay the same.
            TransformedBitmap tb = new TransformedBitmap( data.img, new RotateTransform( 180.0 ) );

            UpdatePicture( data.type, tb );
            ViewPicture();
        }

        /// <summary>
        /// [ReplaceCommandBinding]画像ファイルを置き換え(270)
        /// </summary>
        private void Executed_Command_ReplaceRotate270( object sender, ExecutedRoutedEventArgs age )
        {
            // 270 degrees clockwise, that is 90 counter-clockwise; width and height swap as they
            // do for 90.
            TransformedBitmap tb = new TransformedBitmap( data.img, new RotateTransform( 270.0 ) );

            UpdatePicture( data.type, tb );
            ViewPicture();
        }

        /// <summary>
        /// [ReplaceCommandBinding]フォーマット変換
        /// </summary>
        private void Executed_Command_FormatBW( object sender, ExecutedRoutedEventArgs age )
        {
            {
                // FormatConvert returns null when it cannot convert, and the picture is then left
                // unchanged. The result is assigned to data.img directly rather than through
                // UpdatePicture, so type and shown size keep their values. The decoder is dropped,
                // so save-as, copy and the animation take the converted picture, not the file's.
                var img2 = ImageLib.FormatConvert( data.img, PixelFormats.BlackWhite );

                if( img2 != null )
                {
                    data.img = img2;
                    data.decoder = null;
                    ViewPicture();
                }
            }
        }

        /// <summary>
        /// [ReplaceCommandBinding]フォーマット変換
        /// </summary>
        private void Executed_Command_FormatGray8( object sender, ExecutedRoutedEventArgs age )
        {
            {
                var img2 = ImageLib.FormatConvert( data.img, PixelFormats.Gray8 );

                if( img2 != null )
                {
                    data.img = img2;
                    data.decoder = null;
                    ViewPicture();
                }
            }
        }

        /// <summary>
        /// [ReplaceCommandBinding]フォーマット変換
        /// </summary>
        private void Executed_Command_FormatGray16( object sender, ExecutedRoutedEventArgs age )
        {
            {
                var img2 = ImageLib.FormatConvert( data.img, PixelFormats.Gray16 );

                if( img2 != null )
                {
                    data.img = img2;
                    data.decoder = null;
                    ViewPicture();
                }
            }
        }

        /// <summary>
        /// [ReplaceCommandBinding]フォーマット変換
        /// </summary>
        private void Executed_Command_FormatGray32( object sender, ExecutedRoutedEventArgs age )
        {
            {
                // Gray32Float stores grey as a 32-bit floating-point value, which is the 32 bits
                // in the menu label.
                var img2 = ImageLib.FormatConvert( data.img, PixelFormats.Gray32Float );

                if( img2 != null )
                {
                    data.img = img2;
                    data.decoder = null;
                    ViewPicture();
                }
            }
        }

        /// <summary>
        /// [ReplaceCommandBinding]フォーマット変換
        /// </summary>
        private void Executed_Command_FormatIndex1( object sender, ExecutedRoutedEventArgs age )
        {
            {
                // Indexed formats need a palette; how one is chosen is left to
                // ImageLib.FormatConvert.
                var img2 = ImageLib.FormatConvert( data.img, PixelFormats.Indexed1 );

                if( img2 != null )
                {
                    data.img = img2;
                    data.decoder = null;
                    ViewPicture();
                }
            }
        }

        /// <summary>
        /// [ReplaceCommandBinding]フォーマット変換
        /// </summary>
        private void Executed_Command_FormatIndex2( object sender, ExecutedRoutedEventArgs age )
        {
            {
                var img2 = ImageLib.FormatConvert( data.img, PixelFormats.Indexed2 );

                if( img2 != null )
                {
                    data.img = img2;
                    data.decoder = null;
                    ViewPicture();
                }
            }
        }

        /// <summary>
        /// [ReplaceCommandBinding]フォーマット変換
        /// </summary>
        private void Executed_Command_FormatIndex4( object sender, ExecutedRoutedEventArgs age )
        {
            {
                var img2 = ImageLib.FormatConvert( data.img, PixelFormats.Indexed4 );

                if( img2 != null )
                {
                    data.img = img2;
                    data.decoder = null;
                    ViewPicture();
                }
            }
        }

        /// <summary>
        /// [ReplaceCommandBinding]フォーマット変換
        /// </summary>
        private void Executed_Command_FormatIndex8( object sender, ExecutedRoutedEventArgs age )
        {
            {
                var img2 = ImageLib.FormatConvert( data.img, PixelFormats.Indexed8 );

                if( img2 != null )
                {
                    data.img = img2;
                    data.decoder = null;
                    ViewPicture();
                }
            }
        }

        /// <summary>
        /// [ReplaceCommandBinding]フォーマット変換
        /// </summary>
        private void Executed_Command_FormatRGB24( object sender, ExecutedRoutedEventArgs age )
        {
            {
                var img2 = ImageLib.FormatConvert( data.img, PixelFormats.Rgb24 );

                if( img2 != null )
                {
                    data.img = img2;
                    data.decoder = null;
                    ViewPicture();
                }
            }
        }

        /// <summary>
        /// [ReplaceCommandBinding]フォーマット変換
        /// </summary>
        private void Executed_Command_FormatRGB48( object sender, ExecutedRoutedEventArgs age )
        {
            {
                var img2 = ImageLib.FormatConvert( data.img, PixelFormats.Rgb48 );

                if( img2 != null )
                {
                    data.img = img2;
                    data.decoder = null;
                    ViewPicture();
                }
            }
        }

        /// <summary>
        /// [ReplaceCommandBinding]フォーマット変換
        /// </summary>
        private void Executed_Command_FormatRGBA64( object sender, ExecutedRoutedEventArgs age )
        {
            {
                var img2 = ImageLib.FormatConvert( data.img, PixelFormats.Rgba64 );

                if( img2 != null )
                {
                    data.img = img2;
                    data.decoder = null;
                    ViewPicture();
                }
            }
        }

        /// <summary>
        /// [ReplaceCommandBinding]フォーマット変換
        /// </summary>
        private void Executed_Command_FormatRGBA128( object sender, ExecutedRoutedEventArgs age )
        {
            {
                // Rgba128Float keeps four 32-bit float channels, the 128 bits in the menu label.
                var img2 = ImageLib.FormatConvert( data.img, PixelFormats.Rgba128Float );

                if( img2 != null )
                {
                    data.img = img2;
                    data.decoder = null;
                    ViewPicture();
                }
            }
        }

        //--------------------------------------------------------------
        // [オプションメニュー]
        //--------------------------------------------------------------
        /// <summary>
        /// [CommandBinding]
        /// </summary>
        private void CanExecute_Command_OptionIsSaveWndSize( object sender, CanExecuteRoutedEventArgs age )
        {
            // Besides enabling the command, this keeps the menu check mark in step with the flag
            // each time WPF requeries commands, since IsChecked has no binding of its own.
            age.CanExecute = true;
            this.OptIsSaveWndSize.IsChecked = isSaveWndSize;
        }

        /// <summary>
        /// アプリケーション終了時にウィンドウサイズを記録する
        /// </summary>
        private void Executed_Command_OptionIsSaveWndSize( object sender, ExecutedRoutedEventArgs age )
        {
            // Only toggles the flag; the change takes effect when OnClosing saves the settings and
            // at the next start.
            isSaveWndSize = !isSaveWndSize;
        }

        /// <summary>
        /// [CommandBinding]
        /// </summary>
        private void CanExecute_Command_OptionIsSaveDockCtrlLayout( object sender, CanExecuteRoutedEventArgs age )
        {
            age.CanExecute = true;
            this.OptIsSaveDockCtrlLayout.IsChecked = isSaveDockCtrlLayout;
        }

        /// <summary>
        /// アプリケーション終了時にコントロールレイアウトを記録する
        /// </summary>
        private void Executed_Command_OptionIsSaveDockCtrlLayout( object sender, ExecutedRoutedEventArgs age )
        {
            isSaveDockCtrlLayout = !isSaveDockCtrlLayout;
        }

        /// <summary>
        /// [CommandBinding]
        /// </summary>
        private void CanExecute_Command_OptionIsSynchroList( object sender, CanExecuteRoutedEventArgs age )
        {
            age.CanExecute = true;
            this.OptIsSynchroList.IsChecked = isSynchroList;
        }

        /// <summary>
        /// [SynchroListCommandBinding]ファイルリストの選択位置を移動する
        /// </summary>
        private void Executed_Command_OptionIsSynchroList( object sender, ExecutedRoutedEventArgs age )
        {
            isSynchroList = !isSynchroList;
        }

        /// <summary>
        /// [CommandBinding]
        /// </summary>
        private void CanExecute_Command_OptionIsCheckedDirListView( object sender, CanExecuteRoutedEventArgs age )
        {
            age.CanExecute = true;
            // The check mark follows the pane's actual visibility.
            this.OptIsViewDirList.IsChecked = DirListView.IsVisible;
        }

        /// <summary>
        /// ディレクトリ一覧ビュー
        /// </summary>
        private void Executed_Command_OptionIsCheckedDirListView( object sender, ExecutedRoutedEventArgs age )
        {
            // Toggles the pane between hidden and shown.
            if( DirListView.IsVisible )
            {
                DirListView.Hide( true );
            }
            else
            {
                DirListView.Show();
            }
        }

        /// <summary>
        /// [CommandBinding]
        /// </summary>
        private void CanExecute_Command_OptionIsCheckedFileListView( object sender, CanExecuteRoutedEventArgs age )
        {
            age.CanExecute = true;
            this.OptIsViewPicList.IsChecked = PicFileListView.IsVisible;
        }

        /// <summary>
        /// ファイル一覧ビュー
        /// </summary>
        private void Executed_Command_OptionIsCheckedFileListView( object sender, ExecutedRoutedEventArgs age )
        {
            if( PicFileListView.IsVisible )
            {
                PicFileListView.Hide( true );
            }
            else
            {
                PicFileListView.Show();
            }
        }

        /// <summary>
        /// [CommandBinding]
        /// </summary>
        private void CanExecute_Command_OptionIsCheckedSearchListView( object sender, CanExecuteRoutedEventArgs age )
        {
            age.CanExecute = true;
            this.OptIsViewSearchList.IsChecked = SearchListView.IsVisible;
        }

        /// <summary>
        /// 検索結果ビュー
        /// </summary>
        private void Executed_Command_OptionIsCheckedSearchListView( object sender, ExecutedRoutedEventArgs age )
        {
            if( SearchListView.IsVisible )
            {
                SearchListView.Hide( true );
            }
            else
            {
                SearchListView.Show();
            }
        }

        /// <summary>
        /// [CommandBinding]
        /// </summary>
        private void CanExecute_Command_OptionModeNormal( object sender, CanExecuteRoutedEventArgs age )
        {
            age.CanExecute = true;
            // Each mode item is checked by comparing data.pic_view_mode with its own mode, so one
            // of the three is checked at a time.
            this.OptAppModeNormal.IsChecked = data.pic_view_mode == ViewMode.Normal;
        }

        /// <summary>
        /// 画像表示モード(通常表示)
        /// </summary>
        private void Executed_Command_OptionModeNormal( object sender, ExecutedRoutedEventArgs age )
        {
            // The new mode applies from the next redraw or resize; the picture on screen is not
            // redrawn here.
            data.pic_view_mode = ViewMode.Normal;
        }

        /// <summary>
        /// [CommandBinding]
        /// </summary>
        private void CanExecute_Command_OptionModeFitWindow( object sender, CanExecuteRoutedEventArgs age )
        {
            age.CanExecute = true;
            this.OptAppModeFitWnd.IsChecked = data.pic_view_mode == ViewMode.FitWinddow;
        }

        /// <summary>
        /// 画像表示モード(ウィンドウのサイズに合わせる)
        /// </summary>
        private void Executed_Command_OptionModeFitWindow( object sender, ExecutedRoutedEventArgs age )
        {
            data.pic_view_mode = ViewMode.FitWinddow;
        }

        /// <summary>
        /// [CommandBinding]
        /// </summary>
        private void CanExecute_Command_OptionModeFitPicture( object sender, CanExecuteRoutedEventArgs age )
        {
            age.CanExecute = true;
            this.OptAppModeFitPic.IsChecked = data.pic_view_mode == ViewMode.FitPicture;
        }

        /// <summary>
        /// 画像表示モード(画像のサイズに合わせる)
        /// </summary>
        private void Executed_Command_OptionModeFitPicture( object sender, ExecutedRoutedEventArgs age )
        {
            data.pic_view_mode = ViewMode.FitPicture;
        }

        /// <summary>
        /// [CommandBinding]
        /// </summary>
        private void CanExecute_Command_OptionRenderFant( object sender, CanExecuteRoutedEventArgs age )
        {
            age.CanExecute = true;
            // HighQuality is WPF's Fant-based scaling, which this menu item stands for.
            this.OptRenderFant.IsChecked = data.render_mode == BitmapScalingMode.HighQuality;
        }

        /// <summary>
        /// 描画モード(ファント方式)
        /// </summary>
        private void Executed_Command_OptionRenderFant( object sender, ExecutedRoutedEventArgs age )
        {
            // The mode is stored so it can be saved, and it is applied to the image control at
            // once.
            data.render_mode = BitmapScalingMode.HighQuality;
            RenderOptions.SetBitmapScalingMode( this.PicViewImage, data.render_mode );
        }

        /// <summary>
        /// [CommandBinding]
        /// </summary>
        private void CanExecute_Command_OptionRenderLinear( object sender, CanExecuteRoutedEventArgs age )
        {
            age.CanExecute = true;
            // LowQuality is WPF's bilinear scaling.
            this.OptRenderLine.IsChecked = data.render_mode == BitmapScalingMode.LowQuality;
        }

        /// <summary>
        /// 描画モード(バイリニア補間方式)
        /// </summary>
        private void Executed_Command_OptionRenderLinear( object sender, ExecutedRoutedEventArgs age )
        {
            data.render_mode = BitmapScalingMode.LowQuality;
            RenderOptions.SetBitmapScalingMode( this.PicViewImage, data.render_mode );

        }

        /// <summary>
        /// [CommandBinding]
        /// </summary>
        private void CanExecute_Command_OptionRenderNearestNeighbor( object sender, CanExecuteRoutedEventArgs age )
        {
            age.CanExecute = true;
            this.OptRenderNear.IsChecked = data.render_mode == BitmapScalingMode.NearestNeighbor;
        }

        /// <summary>
        /// 描画モード(最近傍補間方式)
        /// </summary>
        private void Executed_Command_OptionRenderNearestNeighbor( object sender, ExecutedRoutedEventArgs age )
        {
            data.render_mode = BitmapScalingMode.NearestNeighbor;
            RenderOptions.SetBitmapScalingMode( this.PicViewImage, data.render_mode );
        }

        //--------------------------------------------------------------
        // [アニメーションメニュー]
        //--------------------------------------------------------------
        /// <summary>
        /// [AnimePlayCommandBinding]アニメ再生
        /// </summary>
        private void Executed_Command_AnimePlay( object sender, ExecutedRoutedEventArgs age )
        {
            // Play and the other animation commands do nothing for a still picture or a
            // single-frame GIF.
            if( isPicAnimation )
            {
                PicViewImage.PlayAnimation();
                PicAnimeFrameTxt.Text = "Play... [ " + data.img_frames + " frames. ]";
            }
        }

        private void AnimeGotoFrame( int frame )
        {
            // Shows a paused frame with its 1-based number: frame index 4 of 10 reads "5 / 10".
            PicViewImage.GotoFrame( frame );
            PicAnimeFrameTxt.Text = "Pause... [ " + ( frame + 1 ) + " / " + data.img_frames + " frames. ]";
        }

        /// <summary>
        /// [AnimePauseCommandBinding]アニメ一時停止
        /// </summary>
        private void Executed_Command_AnimePause( object sender, ExecutedRoutedEventArgs age )
        {
            // Pause stops the animation and then seeks to the frame it stopped on, so the text
            // shows that frame's number.
            if( isPicAnimation )
            {
                PicViewImage.StopAnimation();
                AnimeGotoFrame( PicViewImage.FrameCurrent );
            }
        }

        /// <summary>
        /// [AnimePrevCommandBinding]前へ戻る
        /// </summary>
        private void Executed_Command_AnimePrev( object sender, ExecutedRoutedEventArgs age )
        {
            if( isPicAnimation )
            {
                PicViewImage.StopAnimation();
                int frame = PicViewImage.FrameCurrent - 1;

                // Stepping back from the first frame wraps to the last: with 5 frames, index 0
                // goes to 4.
                if( frame < 0 )
                {
                    frame = data.img_frames - 1;
                }

                AnimeGotoFrame( frame );
            }
        }

        /// <summary>
        /// [AnimeNextCommandAnimation]次へ進む
        /// </summary>
        private void Executed_Command_AnimeNext( object sender, ExecutedRoutedEventArgs age )
        {
            if( isPicAnimation )
            {
                PicViewImage.StopAnimation();
                int frame = PicViewImage.FrameCurrent + 1;

                // Stepping past the last frame wraps to the first: with 5 frames, index 4 goes to
                // 0.
                if( frame == data.img_frames )
                {
                    frame = 0;
                }

                AnimeGotoFrame( frame );
            }
        }

        //--------------------------------------------------------------
        // [ヘルプメニュー]
        //--------------------------------------------------------------
        /// <summary>
        /// [CommandBinding]ヘルプ 処理
        /// </summary>
        private void Executed_Command_Help( object sender, ExecutedRoutedEventArgs age )
        {
            // Only one help window exists at a time; a request made while it is open does nothing.
            if( helpDlg == null )
            {
                helpDlg = new Help();
                // Closing the help window raises NotifyClose, which clears helpDlg so the next
                // request creates a new window.
                helpDlg.NotifyClose += new EventHandler( NotifyHelpwClose_Handler );
                helpDlg.Show();
            }
        }

        /// <summary>
        /// ヘルプウィンドウの消滅通知処理
        /// </summary>
        private void NotifyHelpwClose_Handler( object sender, EventArgs age )
        {
            helpDlg = null;
        }

        /// <summary>
        /// [CommandBinding]アプリケーションバージョン表示処理
        /// </summary>
        private void Executed_Command_Version( object sender, RoutedEventArgs age )
        {
            // The version, environment, developer and licence lines come from the application
            // settings.
            string Str = "【ソフト名】：SimpleViewer \n";

            Str += "【バージョン】：" + Properties.Settings.Default.App_Version + " \n";
            Str += "【動作環境】：" + Properties.Settings.Default.App_Environment + " \n";
            Str += "【開発者】　：" + Properties.Settings.Default.App_Developer + " \n";
            Str += "【ライセンス】：" + Properties.Settings.Default.App_License + " \n";

            Str += "\n" + "※本ソフトウェアを使用する前に、必ず付属のReadme.txtを参照して下さい。";

            MessageBox.Show( Str, "バージョン情報", MessageBoxButton.OK, MessageBoxImage.Information );
        }

        //--------------------------------------------------------------
        // 操作 - [ファイル一覧(リストビュー)]
        //--------------------------------------------------------------
        /// <summary>
        /// ファイルリスト メニュー「ファイルを開く」
        /// </summary>
        private void FileList_Menu_OnOpenFile( object sender, RoutedEventArgs age )
        {
            var item = (ThumbData)PicFileList.SelectedItem;

            if( item != null )
            {
                // The selected file is opened and shown without rebuilding the lists. A file that
                // fails to decode leaves the current picture shown, and no error is reported.
                this.OpenPicture( item.Info.Path );
                this.ViewPicture();
            }
        }

        /// <summary>
        /// ファイルリスト メニュー「別ウィンドウでファイルを開く」
        /// </summary>
        private void FileList_Menu_OnOpenNewApp( object sender, RoutedEventArgs age )
        {
            var item = (ThumbData)PicFileList.SelectedItem;

            if( item != null )
            {
                try
                {
                    // Starts Util.ExePath with the selected file's path, both passed through
                    // Util.DBL, which opens the file in a separate window.
                    System.Diagnostics.Process.Start( Util.DBL( Util.ExePath ), Util.DBL( item.Info.Path ) );
                }
                catch( Exception e )
                {
                    Util.ErrorDlg( "アプリケーションの起動に失敗しました。", e );
                }
            }
        }

        /// <summary>
        /// ファイルリスト メニュー「ペイントで画像を編集」
        /// </summary>
        private void FileList_Menu_OnOpenPaint( object sender, RoutedEventArgs age )
        {
            var item = (ThumbData)PicFileList.SelectedItem;

            if( item != null )
            {
                try
                {
                    System.Diagnostics.Process.Start( "MSPAINT", Util.DBL( item.Info.Path ) );
                }
                catch( Exception e )
                {
                    Util.ErrorDlg( "アプリケーションの起動に失敗しました。", e );
                }
            }
        }

        /// <summary>
        /// ファイルリスト メニュー「ファイルを削除」
        /// </summary>
        private void FileList_Menu_OnDeleteFile( object sender, RoutedEventArgs age )
        {
            var item = (ThumbData)PicFileList.SelectedItem;

            if( item != null )
            {
                // After a confirmed delete, deleting the picture on screen reloads the folder so
                // another file opens; deleting any other file only rebuilds the lists.
                if( DeleteFile( item.Info.Path ) == true )
                {
                    if( item.Name == data.path_pic_name )
                    {
                        ChangeDirectory( data.path_pic_dir );
                    }
                    else
                    {
                        GetFileList();
                    }

                    ViewPicture();
                }
            }
        }

        /// <summary>
        /// ファイルリスト メニュー「ファイルのプロパティ」
        /// </summary>
        private void FileList_Menu_OnFileProperty( object sender, RoutedEventArgs age )
        {
            var item = (ThumbData)PicFileList.SelectedItem;

            if( item != null )
            {
                // Shows the shell properties sheet for the selected file.
                SHObjectProperties( IntPtr.Zero, SHOP_FILEPATH, item.Info.Path, string.Empty );
            }
        }

        /// <summary>
        /// ファイルリスト マウスイベント「Move」 初回だけ移動場所がマウスの所まで表示できない具合がある
        /// </summary>
        private void FileList_OnMouseMove( object sender, System.Windows.Input.MouseEventArgs age )
        {
            // Hovering over a list item rebuilds stale lists, so changes seen by the folder
            // watcher appear without a click.
            if( isFileList )
            {
                GetFileList();
            };
        }

        //--------------------------------------------------------------
        // 操作 - [ディレクトリ一覧(リストビュー)]
        //--------------------------------------------------------------
        /// <summary>
        /// ディレクトリリスト メニュー「ディレクトリを開く」
        /// </summary>
        private void DirList_Menu_OnOpenDir( object sender, RoutedEventArgs age )
        {
            var item = (ThumbData)DirList.SelectedItem;

            if( item != null )
            {
                // The marker entry means the parent folder. At a drive root Path.GetDirectoryName
                // gives null, Directory.Exists(null) is false, and ChangeDirectory does nothing.
                if( item.DirName == this.up_folder_name )
                {
                    ChangeDirectory( Path.GetDirectoryName( data.path_pic_dir ) );
                }
                else
                {
                    ChangeDirectory( data.path_pic_dir + "\\" + item.DirName );
                }
            }
        }

        /// <summary>
        /// ディレクトリリスト マウスイベント「MouseDoubleClick」
        /// </summary>
        private void DirList_OnMouseDoubleClick( object sender, System.Windows.Input.MouseEventArgs age )
        {
            // When the lists are stale, the double-click only rebuilds them and returns, because
            // the clicked item belongs to the old list; a second double-click then acts.
            if( isFileList )
            {
                GetFileList();
                return;
            };

            ListViewItem lvi = (ListViewItem)sender;
            // The sender is the ListViewItem from the item style, and its DataContext is the
            // clicked ThumbData.
            var item = (ThumbData)lvi?.DataContext;

            if( item != null )
            {
                if( item.DirName == this.up_folder_name )
                {
                    ChangeDirectory( Path.GetDirectoryName( data.path_pic_dir ) );
                }
                else
                {
                    ChangeDirectory( data.path_pic_dir + "\\" + item.DirName );
                }
            }
        }

        /// <summary>
        /// ディレクトリリスト マウスイベント「KeyUp」
        /// </summary>
        private void DirList_OnKeyUp( object sender, System.Windows.Input.KeyEventArgs age )
        {
            if( isFileList )
            {
                GetFileList();
                return;
            };

            // Enter on a selected folder opens it, like the double-click; other keys do nothing
            // beyond the stale-list refresh.
            if( age.Key == Key.Return )
            {
                var item = (ThumbData)DirList.SelectedItem;

                if( item != null )
                {
                    if( item.DirName == this.up_folder_name )
                    {
                        ChangeDirectory( Path.GetDirectoryName( data.path_pic_dir ) );
                    }
                    else
                    {
                        ChangeDirectory( data.path_pic_dir + "\\" + item.DirName );
                    }
                }
            }
        }

        /// <summary>
        /// ファイルリスト マウスイベント「MouseDoubleClick」
        /// </summary>
        private void FileList_OnMouseDoubleClick( object sender, System.Windows.Input.MouseEventArgs age )
        {
            if( isFileList )
            {
                GetFileList();
                return;
            };

            ListViewItem lvi = (ListViewItem)sender;
            var item = (ThumbData)lvi?.DataContext;

            if( item != null )
            {
                // Opens the double-clicked file; no GetFileList is needed because the file lies in
                // the listed folder.
                this.OpenPicture( item.Info.Path );
                this.ViewPicture();
            }
        }

        /// <summary>
        /// ファイルリスト マウスイベント「KeyUp」
        /// </summary>
        private void FileList_OnKeyUp( object sender, System.Windows.Input.KeyEventArgs age )
        {
            if( isFileList )
            {
                GetFileList();
                return;
            };

            // Enter opens the selected file. As with the folder list, a stale list is rebuilt
            // instead on that key press.
            if( age.Key == Key.Return )
            {
                var item = (ThumbData)PicFileList.SelectedItem;

                if( item != null )
                {
                    this.OpenPicture( item.Info.Path );
                    this.ViewPicture();
                }
            }
        }

        //--------------------------------------------------------------
        // 操作 - [検索結果リスト]
        //--------------------------------------------------------------
        /// <summary>
        /// 検索結果リスト メニュー「ファイルを開く」
        /// </summary>
        private void SearchList_Menu_OnOpenFile( object sender, RoutedEventArgs age )
        {
            var item = (ThumbData)SearchList.SelectedItem;

            if( item != null )
            {
                // Search hits carry full paths, possibly in other folders, and are opened
                // directly; the file list is not rebuilt for that folder here.
                this.OpenPicture( item.Info.Path );
                this.ViewPicture();
            }
        }

        /// <summary>
        /// 検索結果リスト メニュー「別ウィンドウでファイルを開く」
        /// </summary>
        private void SearchList_Menu_OnOpenNewApp( object sender, RoutedEventArgs age )
        {
            var item = (ThumbData)SearchList.SelectedItem;

            if( item != null )
            {
                try
                {
                    System.Diagnostics.Process.Start( Util.DBL( Util.ExePath ), Util.DBL( item.Info.Path ) );
                }
                catch( Exception e )
                {
                    Util.ErrorDlg( "アプリケーションの起動に失敗しました。",e );
                }
            }
        }

        /// <summary>
        /// 検索結果リスト メニュー「ペイントで画像を編集」
        /// </summary>
        private void SearchList_Menu_OnOpenPaint( object sender, RoutedEventArgs age )
        {
            var item = (ThumbData)SearchList.SelectedItem;

            if( item != null )
            {
                try
                {
                    System.Diagnostics.Process.Start( "MSPAINT", Util.DBL( item.Info.Path ) );
                }
                catch( Exception e )
                {
                    Util.ErrorDlg( "アプリケーションの起動に失敗しました。", e );
                }
            }
        }

        /// <summary>
        /// 検索結果リスト メニュー「ファイルを削除」
        /// </summary>
        private void SearchList_Menu_OnDeleteFile( object sender, RoutedEventArgs age )
        {
            var item = (ThumbData)SearchList.SelectedItem;

            if( item != null )
            {
                if( DeleteFile( item.Info.Path ) == true )
                {
                    // The deleted entry is also removed from the bound ObservableCollection, which
                    // updates the list at once.
                    ObservableCollection<ThumbData> items = (ObservableCollection<ThumbData>)( (CollectionViewSource)SearchList.DataContext ).Source;

                    items.Remove( item );

                    // Names are compared, not full paths. On a match the current folder is
                    // reloaded so that a readable file is shown.
                    if( item.Name == data.path_pic_name )
                    {
                        ChangeDirectory( data.path_pic_dir );
                    }
                    else
                    {
                        GetFileList();
                    }

                    ViewPicture();
                }
            }
        }

        /// <summary>
        /// 検索結果リスト メニュー「ファイルのプロパティ」
        /// </summary>
        private void SearchList_Menu_OnFileProperty( object sender, RoutedEventArgs age )
        {
            var item = (ThumbData)SearchList.SelectedItem;

            if( item != null )
            {
                SHObjectProperties( IntPtr.Zero, SHOP_FILEPATH, item.Info.Path, string.Empty );
            }
        }

        /// <summary>
        /// 検索結果リスト マウスイベント「Move」 初回だけ移動場所がマウスの所まで表示できない具合がある
        /// </summary>
        private void SearchList_OnMouseMove( object sender, MouseEventArgs age )
        {
            // Hovering over the search results also refreshes stale folder lists; the search
            // results themselves are rebuilt only by a new search.
            if( isFileList )
            {
                GetFileList();
            };
        }

        /// <summary>
        /// 検索結果リスト マウスイベント「MouseDoubleClick」
        /// </summary>
        private void SearchList_OnMouseDoubleClick( object sender, System.Windows.Input.MouseEventArgs age )
        {
            // Unlike the folder and file lists, search items are acted on without a stale-list
            // check.
            ListViewItem lvi = (ListViewItem)sender;
            var item = (ThumbData)lvi?.DataContext;

            if( item != null )
            {
                this.OpenPicture( item.Info.Path );
                this.ViewPicture();
            }
        }

        /// <summary>
        /// 検索結果リスト マウスイベント「KeyUp」
        /// </summary>
        private void SearchList_OnKeyUp( object sender, System.Windows.Input.KeyEventArgs age )
        {
            if( age.Key == Key.Return )
            {
                var item = (ThumbData)SearchList.SelectedItem;

                if( item != null )
                {
                    this.OpenPicture( item.Info.Path );
                    this.ViewPicture();
                }
            }
        }

        //--------------------------------------------------------------
        // 操作 - [ツールバー - ラベル to スライダー」
        //--------------------------------------------------------------
        /// <summary>
        /// ラベルのイベント取得
        /// </summary>
        private void OnRateLabelKeyUp( object sender, KeyEventArgs age )
        {
            if( age.Key == Key.Return )
            {
                // Enter moves focus to the slider; the text typed into the label is not parsed
                // here.
                ScaleSlider.Focus();
            }
        }

        /// <summary>
        /// 拡大率の初期値化
        /// </summary>
        private void ExecuteScaleToDefault( object sender, RoutedEventArgs age )
        {
            // Slider value 0 means scale 1, since the base raised to 0 is 1. Setting it fires
            // ChangedScaleSliderValue, which rescales.
            ScaleSlider.Value = 0;
        }

        /// <summary>
        /// 拡大・縮小の開始位置更新
        /// </summary>
        private void ChangedScaleSliderValue( object sender, RoutedPropertyChangedEventArgs<double> age )
        {
            // Runs only for user and wheel changes; ViewScale clears the flag while it sets the
            // slider from code.
            if( isScaleSliderEnabled )
            {
                // Zooming first sets the angle slider to 0, and through that slider's own handler
                // the rotation is removed.
                ExecuteAngleDef( sender, age );

                // Slider value to scale is the base raised to the value: 301 gives about 2.0 and
                // -301 about 0.5.
                double scale = Math.Pow( rate_slider_base_value, age.NewValue );

                // A negative X means no wheel position was stored, so the zoom centres on the
                // middle of the visible area in content coordinates. Example: offsets (300,100)
                // and an 800x600 viewport give (700,400).
                if( ScaleCenter.X < 0 )
                {
                    ScaleCenter.X = PicView.HorizontalOffset + PicView.ViewportWidth / 2.0;
                    ScaleCenter.Y = PicView.VerticalOffset + PicView.ViewportHeight / 2.0;
                }

                ChangeScale( scale, ScaleCenter );
                ViewScaledPicSize();

                // Resetting X to -1 makes the next slider drag centre on the view again, unless
                // the wheel stores a new point first.
                ScaleCenter.X = -1;
            }
        }

        /// <summary>
        /// 拡大・縮小
        /// </summary>
        private void ChangeScale( double scale, Point center )
        {
            // スケールを制限
            if( scale > data.maxScaleRate )
            {
                // The scale is clamped to data's minimum and maximum before anything else is
                // computed, so slider values beyond them have no further effect.
                scale = data.maxScaleRate;
            }
            if( scale < data.minScaleRate )
            {
                scale = data.minScaleRate;
            }

            // スケールの変化率
            double rr = scale / data.ScaleRate - 1.0;

            // スケール割合を計算
            data.ScaleRate = scale;

            // 画像のスケールサイズを計算
            data.img_rw = (int)( data.img_w * data.ScaleRate );
            // The shown size is truncated toward zero: a 333-pixel-wide image at 1.5 gives 499.
            data.img_rh = (int)( data.img_h * data.ScaleRate );

            // イメージの拡大を更新
            PicViewImage.Width = data.img_rw;
            PicViewImage.Height = data.img_rh;

            // 拡大・縮小に伴いスクロールも更新
            double ox = PicView.HorizontalOffset + center.X * rr;
            // rr is the relative change of scale. Keeping the content point under the centre fixed
            // means shifting the offset by that point times rr. Example: going from ScaleRate 1 to
            // 2 with centre (100,50) and offset (0,0), rr is 1 and the new offset is (100,50), so
            // the point that moved from 100 to 200 stays where it was on screen.
            double oy = PicView.VerticalOffset + center.Y * rr;

            ViewScrollPos( ox, oy );
        }

        /// <summary>
        /// 角度ラベルのイベント取得
        /// </summary>
        private void OnAngleLabelKeyUp( object sender, KeyEventArgs age )
        {
            if( age.Key == Key.Return )
            {
                // Enter moves focus to the angle slider; the typed text is not applied here.
                AngleSlider.Focus();
            }
        }

        /// <summary>
        /// 角度の初期値化
        /// </summary>
        private void ExecuteAngleDef( object sender, RoutedEventArgs age )
        {
            // Setting 0 fires ChangedAngleSliderValue, which applies a rotation of 0 degrees.
            AngleSlider.Value = 0;
        }

        /// <summary>
        /// 回転の開始位置更新
        /// </summary>
        private void ChangedAngleSliderValue( object sender, RoutedPropertyChangedEventArgs<double> age )
        {
            if( isAngleSliderEnabled )
            {
                // 回転
                double cx = ( PicViewImage.Width <= PicView.ViewportWidth ) ? ( PicViewImage.Width / 2.0 ) : ( PicView.HorizontalOffset + PicView.ViewportWidth / 2.0 );
                // Rotation centre in image element coordinates: the image's own centre when it
                // fits in the viewport in that direction, otherwise the centre of the visible
                // part. Example: width 400 in an 800 viewport gives cx 200; width 2000 scrolled to
                // 500 gives 500 + 400 = 900.
                double cy = ( PicViewImage.Height <= PicView.ViewportHeight ) ? ( PicViewImage.Height / 2.0 ) : ( PicView.VerticalOffset + PicView.ViewportHeight / 2.0 );

                // The slider value is truncated to whole degrees.
                ChangeAngle( (int)age.NewValue, cx, cy );
            }
        }

        /// <summary>
        /// 角度変更
        /// </summary>
        /// <param name="angle">回転角度</param>
        /// <param name="cx">回転中心 X</param>
        /// <param name="cy">回転中心 Y</param>
        private void ChangeAngle( int angle, double cx, double cy )
        {
            // 画像の回転角度を設定
            data.RotateAngle = angle;

            // The single RotateTransform in data is reused and assigned to the image again,
            // because ViewPicture_Tick sets RenderTransform to null on each redraw.
            data.rt.CenterX = cx;
            data.rt.CenterY = cy;
            data.rt.Angle = data.RotateAngle;

            PicViewImage.RenderTransform = data.rt;
        }

        //--------------------------------------------------------------
        // 操作 - [ウィンドウ全般のマウスボタン、キーボードボタン"]
        //--------------------------------------------------------------
        /// <summary>
        /// マウス押下処理 - スクロールモードを開始
        /// </summary>
        private void OnMouseLBtnDown( object sender, System.Windows.Input.MouseButtonEventArgs age )
        {
            // Pressing the button moves keyboard focus to the file-name toolbar panel, which is
            // Focusable in the XAML, taking focus away from the text boxes.
            ToolFileChange.Focus();

            if( isScrolling == false )
            {
                // Drag-scrolling starts at the press position, in window coordinates.
                scroll_pos = age.GetPosition( this );
                isScrolling = true;
            }
        }

        /// <summary>
        /// マウス押下処理 - スクロールモードを終了
        /// </summary>
        private void OnMouseLBtnUp( object sender, System.Windows.Input.MouseButtonEventArgs age )
        {
            if( isScrolling == true )
            {
                isScrolling = false;
            }
        }

        /// <summary>
        /// マウス移動処理 - スクロールモードの時はスクロールする
        /// </summary>
        private void OnMouseMove( object sender, System.Windows.Input.MouseEventArgs age )
        {
            // Position over the image element in displayed pixels; the status bar shows it as is.
            Point pos = age.GetPosition( PicViewImage );

            ViewMousePosition( pos );

            // Dividing by ScaleRate gives image pixels for the colour readout: at ScaleRate 2 the
            // displayed point (100,40) is pixel (50,20).
            Point newpt = new Point( pos.X / data.ScaleRate, pos.Y / data.ScaleRate );

            ViewMousePosColor( newpt );

            if( isScrolling == true )
            {
                // スクロール処理

                Point newPos = age.GetPosition( this );

                // A move with the left button already up ends the drag, which covers a release
                // that happened outside this element.
                if( age.LeftButton == MouseButtonState.Released ) // 左ボタンの押下状態を調査
                {
                    isScrolling = false;
                }
                else
                {
                    // The content follows the mouse: moving it 10 pixels right lowers the
                    // horizontal offset by 10. scroll_pos is then updated, so each move scrolls
                    // only by its own delta.
                    PicView.ScrollToHorizontalOffset( PicView.HorizontalOffset + scroll_pos.X - newPos.X );
                    PicView.ScrollToVerticalOffset( PicView.VerticalOffset + scroll_pos.Y - newPos.Y );

                    scroll_pos = newPos;
                }
            }
        }

        /// <summary>
        /// マウスホイール処理 - 拡大縮小の基点をマウスポインタとして座標設定後、拡大縮小比を更新
        /// </summary>
        private void OnMouseWheel( object sender, MouseWheelEventArgs age )
        {
            // With Ctrl held the wheel is left alone, and the event is not marked handled.
            if( ( Keyboard.Modifiers & ModifierKeys.Control ) > 0 )             // Ctrlキー押下
            {
                // Ctrlキー押下時の処理なし
            }
            else
            {
                if( data.isPicEnabled )
                {
                    // The wheel point over the image becomes the zoom centre;
                    // ChangedScaleSliderValue picks it up when the value change below fires.
                    ScaleCenter = new Point( age.GetPosition( this.PicViewImage ).X, age.GetPosition( this.PicViewImage ).Y );
                    // Each notch moves the slider by LargeChange, 40 steps, which is about 9.6
                    // percent of scale per notch, up or down according to the sign of Delta.
                    ScaleSlider.Value += ( ScaleSlider.LargeChange * ( ( age.Delta > 0 ) ? 1 : -1 ) );
                    // Marked handled so the ScrollViewer does not also scroll on the same wheel
                    // event.
                    age.Handled = true;
                }
            }
        }

        /// <summary>
        /// 画像ファイル名を入力中キー検出
        /// </summary>
        private void OnPicNameKeyUp( object sender, System.Windows.Input.KeyEventArgs age )
        {
            // Enter moves focus to the change button and renames the file; Escape puts the current
            // file name back in the box.
            if( age.Key == Key.Return )
            {
                PicNameBtn.Focus();
                ChangePicName( sender, age );
            }
            else if( age.Key == Key.Escape )
            {
                PicName.Text = System.IO.Path.GetFileName( data.path_pic );
            }
        }

        /// <summary>
        /// 画像ファイル名を変更
        /// </summary>
        private void ChangePicName( object sender, RoutedEventArgs age )
        {
            // A rename is offered only when the text differs from the current name, and it is
            // carried out only after the user confirms.
            if( data.path_pic_name != PicName.Text )
            {
                MessageBoxResult res = MessageBox.Show( "ファイル名を変更しますか？", "ファイル名変更", MessageBoxButton.OKCancel );

                if( res == MessageBoxResult.OK )
                {
                    // The new name stays in the current folder.
                    string newname = data.path_pic_dir + "\\" + PicName.Text;

                    // MoveFileTo shows the error of a failed move, and the picture stays as it was.
                    if( MoveFileTo( data.path_pic, newname ) == false )
                    {
                        return;
                    }

                    // Reopening under the new path updates data before the lists are rebuilt.
                    OpenPicture( newname );

                    GetFileList();
                }
            }
        }

        /// <summary>
        /// 指定フォルダーが変更されたときの処理
        /// </summary>
        private void OnDirChanged( object source, FileSystemEventArgs age )
        {
            // Raised by the folder watcher on a thread other than the UI thread. It only sets the
            // flag, and the UI-thread handlers rebuild the lists the next time they run.
            isFileList = true;
        }

        /// <summary>
        /// 指定フォルダーの名前が変更されたときの処理
        /// </summary>
        private void OnDirRenamed( object source, RenamedEventArgs age )
        {
            // Renames mark the lists stale in the same way.
            isFileList = true;
        }

        /// <summary>
        /// デバッグボタン
        /// </summary>
        private void ExecuteDebugButton( object sender, RoutedEventArgs age )
        {
            if( debug_info == null )
            {
                debug_info = new DebugInfo( this );
                debug_info.Show();
            }
        }
    }
}
