/*
 * Shows one image at a time in a black, double-buffered window, keeps a list of nearby image files
 * to step through on double-click, and keeps a recent-files menu saved as XML next to the
 * executable. Every way of opening a file (command line, drag and drop, the Open dialog, a history
 * item, double-click) sets FileName and FileNameList, then calls LoadImage, SetPictureInfoText,
 * WindowsResize and AddFileHistory in that order, and stops if LoadImage returns false. Painting
 * goes through ImageInfo.DrawImage with SrcRect and DesRect. The resize, scroll, wheel and drag
 * handlers recompute these from AutoScrollPosition and a centering offset. RealImage switches
 * between real-size and fitted display and controls how the window is sized.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;

namespace SimpleViewer
{
    public partial class MainForm : Form
    {
        /// <summary>
        /// Holds the loaded image and its sizes; ImageSize, ScaleSize, MaxClientSize and MarginSize
        /// are read here to size the window and the scroll area.
        /// </summary>
        private ImageFileInfo ImageInfo { get; set; }

        /// <summary>
        /// Open-hand cursor shown while idle and restored after a drag; RockCursor is shown only
        /// while the left button is held.
        /// </summary>
        private Cursor PaperCursor { get; set; }
        private Cursor RockCursor { get; set; }

        /// <summary>
        /// Path of the image on screen; empty until the first successful open, and OnResize and
        /// OnMouseDoubleClick do nothing while it is empty.
        /// </summary>
        private string FileName { get; set; }
        /// <summary>
        /// The files that double-click steps through, in enumeration order; FileName is expected to
        /// be one of them.
        /// </summary>
        private List<string> FileNameList { get; set; }

        /// <summary>
        /// Mouse position and AutoScrollPosition captured on left-button down; OnMouseMove measures
        /// the drag from this pair.
        /// </summary>
        private Point ClickedPoint { get; set; }
        private Point OldScrollPos { get; set; }

        /// <summary>
        /// SrcRect.X and SrcRect.Y hold the negated horizontal and vertical offsets, so handlers
        /// read the current offset back as -SrcRect.X and -SrcRect.Y; width and height are always
        /// the client size.
        /// </summary>
        private Rectangle SrcRect { get; set; }
        private Rectangle DesRect { get; set; }
        /// <summary>
        /// True in real-size mode, false in fitted mode; passed to ScalingWindow to pick the window
        /// size.
        /// </summary>
        private bool RealImage { get; set; }


        public MainForm()
        {
            // Must run before ImageFileInfo is built so that Size and ClientSize already hold the
            // designer's values (client 622 x 433).
            InitializeComponent();
            InitializeCursor();
            FileName = string.Empty;
            FileNameList = new List<string>();
            ImageInfo = new ImageFileInfo(Size, ClientSize);
            ClickedPoint = Point.Empty;
            OldScrollPos = Point.Empty;
            SrcRect = Rectangle.Empty;
            DesRect = Rectangle.Empty;
            RealImage = false;
        }


        private void InitializeCursor()
        {
            // The manifest resource name is the assembly name followed by the resource string, so
            // renaming the assembly changes the lookup.
            PaperCursor = new Cursor(Assembly.GetExecutingAssembly().GetManifestResourceStream(Assembly.GetExecutingAssembly().GetName().Name + Properties.Resources.PaperCursor));
            RockCursor = new Cursor(Assembly.GetExecutingAssembly().GetManifestResourceStream(Assembly.GetExecutingAssembly().GetName().Name + Properties.Resources.RockCursor));
            Cursor = PaperCursor;
        }

        private void RealImageMenuItem_Click(object sender, EventArgs e)
        {
            // The two view items toggle, so only the mode not in use is enabled.
            RealImage = true;
            RealImageMenuItem.Enabled = false;
            ScaleImageMenuItem.Enabled = true;
            // ScaleSize is set to the full image size before sizing, so WindowsResize and
            // AutoScrollMinSize work with the real dimensions.
            ImageInfo.ScaleSize = ImageInfo.ImageSize;
            ImageInfo.SetBitmap(true);
            SetPictureInfoText();
            WindowsResize();
        }

        private void ScaleImageMenuItem_Click(object sender, EventArgs e)
        {
            RealImage = false;
            RealImageMenuItem.Enabled = true;
            ScaleImageMenuItem.Enabled = false;
            // SetBitmap(false) runs before ScalingImage, the same order LoadImage uses for fitted
            // mode.
            ImageInfo.SetBitmap(false);
            ImageInfo.ScalingImage();
            SetPictureInfoText();
            WindowsResize();
        }


        /// <summary>
        /// ウィンドウサイズを調整する
        /// </summary>
        private void WindowsResize()
        {
            // Scrolling is turned off while the size and position change and turned back on
            // afterwards; AutoScrollMinSize then equals the displayed image size, so scroll bars
            // appear only when the client area is smaller than it.
            AutoScroll = false;
            Size = ScalingWindow(RealImage);
            // Centers the window in the primary screen's working area, e.g. a 1920 x 1040 area and
            // an 820 x 640 window give a location of (550, 200).
            Location = new Point((Screen.PrimaryScreen.WorkingArea.Width - Size.Width) / 2, (Screen.PrimaryScreen.WorkingArea.Height - Size.Height) / 2);
            AutoScroll = true;
            AutoScrollMinSize = new Size(ImageInfo.ScaleSize.Width, ImageInfo.ScaleSize.Height);
            Invalidate();
        }

        /// <summary>
        /// 画像に合わせてウィンドウサイズを
        /// 取得する
        /// </summary>
        private Size ScalingWindow(bool RealImage)
        {
            // A new VScrollBar is created only to read the default scroll bar width, which is
            // added to the size on the axis that will scroll.
            VScrollBar vScrollBar = new VScrollBar();

            int VScrollSize = vScrollBar.Width;
            Size Scaling = new Size(0, 0);

            Size imageSize = ImageInfo.ImageSize;
            Size maxClientSize = ImageInfo.MaxClientSize;
            Size marginSize = ImageInfo.MarginSize;
            Size scaleSize = ImageInfo.ScaleSize;

            if (RealImage)
            {
                // Wider than the maximum and at least as tall: the window takes the maximum client
                // size in both directions plus the margin and room for the vertical bar.
                if (imageSize.Width > maxClientSize.Width && imageSize.Height >= maxClientSize.Height)
                {
                    Scaling = new Size(maxClientSize.Width + marginSize.Width + VScrollSize, maxClientSize.Height + marginSize.Height);
                }
                else if (imageSize.Width < maxClientSize.Width && imageSize.Height > maxClientSize.Height)
                {
                    Scaling = new Size(scaleSize.Width + marginSize.Width + VScrollSize, maxClientSize.Height + marginSize.Height);
                }
                else if (imageSize.Height < maxClientSize.Height && imageSize.Width > maxClientSize.Width)
                {
                    Scaling = new Size(maxClientSize.Width + marginSize.Width, scaleSize.Height + marginSize.Height + VScrollSize);
                }
            }
            else
            {
                // Fitted mode: the window is the scaled image plus the window margin, with no
                // scroll bar allowance.
                Scaling = new Size(scaleSize.Width + marginSize.Width, scaleSize.Height + marginSize.Height);
            }
            return Scaling;
        }


        /// <summary>
        /// 画像を読込む
        /// </summary>
        private bool LoadImage()
        {
            // Rejects the file before any loading and returns false, so callers skip the title,
            // resize and history steps.
            if (!ImageInfo.IsSupported(FileName))
            {
                MessageBox.Show(string.Format(Properties.Resources.ErrorMessage, FileName), "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return false;
            }

            try
            {
                // The wait cursor stays until the image is created; both the success path and the
                // catch restore PaperCursor.
                Cursor = Cursors.WaitCursor;
                ImageInfo.CreateImage(FileName);
                RealImageMenuItem.Enabled = true;
                ScaleImageMenuItem.Enabled = false;
                RealImage = false;
                ImageInfo.SetBitmap(false);
                // Replaces the line above: real-size view is offered only when ReductioRatio is
                // not 100, which is when real size differs from the fitted view.
                RealImageMenuItem.Enabled = (ImageInfo.ReductioRatio == 100) ? false : true;
                // Resets scrolling so the new image is drawn from its top-left corner over the
                // whole client area.
                SrcRect = new Rectangle(0, 0, ClientSize.Width, ClientSize.Height);
                DesRect = new Rectangle(0, 0, SrcRect.Width, SrcRect.Height);
                Cursor = PaperCursor;
                return true;
            }
            catch (Exception)
            {
                Cursor = PaperCursor;
                MessageBox.Show(string.Format(Properties.Resources.CorruptFileErrorMessage, FileName), "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return false;
            }
        }


        /// <summary>
        /// ディレクトリ内の画像ファイルのFileNameパスを取得する
        /// </summary>
        /// <param name="FileName">ファイル名</param>
        private List<string> GetImageFiles(string FileName)
        {
            // Searches the folder of the given file and all its subfolders, matching extensions
            // case-insensitively through ToLower; the list order is the order double-click
            // follows.
            return Directory.EnumerateFiles(Path.GetDirectoryName(FileName), "*", SearchOption.AllDirectories)
                .Where((e) =>
                    e.ToLower().EndsWith(".jpg") || e.ToLower().EndsWith(".jpeg") || e.ToLower().EndsWith(".jfif") || e.ToLower().EndsWith(".pjpeg") || e.ToLower().EndsWith(".pjp") ||
                    e.ToLower().EndsWith(".bmp") ||
                    e.ToLower().EndsWith(".png") ||
                    e.ToLower().EndsWith(".gif") ||
                    e.ToLower().EndsWith(".ico") ||
                    e.ToLower().EndsWith(".tiff") || e.ToLower().EndsWith("tif")
                    ).ToList();
        }


        /// <summary>
        /// Filters an explicit list of paths by extension and keeps their order, for
        /// multi-selection and multi-file drops where only the chosen files are stepped through.
        /// </summary>
        private List<string> GetImageFiles(string[] FileNames)
        {
            List<string> FileNameList = new List<string>();
            foreach (var FileName in FileNames)
            {
                if (
                    Path.GetExtension(FileName).ToLower().Equals(".jpg") || Path.GetExtension(FileName).ToLower().Equals(".jpeg") || Path.GetExtension(FileName).ToLower().Equals(".jfif") || Path.GetExtension(FileName).ToLower().Equals(".pjpeg") || Path.GetExtension(FileName).ToLower().Equals(".pjp") ||
                    Path.GetExtension(FileName).ToLower().Equals(".bmp") ||
                    Path.GetExtension(FileName).ToLower().Equals(".png") ||
                    Path.GetExtension(FileName).ToLower().Equals(".gif") ||
                    Path.GetExtension(FileName).ToLower().Equals(".ico") ||
                    Path.GetExtension(FileName).ToLower().Equals(".tiff") || Path.GetExtension(FileName).ToLower().Equals(".tif")
                )
                {
                    FileNameList.Add(FileName);
                }
            }
            return FileNameList;
        }


        private void SetPictureInfoText()
        {
            // Title layout, e.g. "cat.png (800 x 600 x 24 BBP 50%)" for an 800 x 600 image with
            // BitCount 24 and ReductioRatio 50.
            string Info = "{0} ({1} x {2} x {3} BBP {4})";
            Text = string.Format(Info, Path.GetFileName(FileName), ImageInfo.ImageSize.Width, ImageInfo.ImageSize.Height, ImageInfo.BitCount, ImageInfo.ReductioRatio.ToString() + "%");
        }


        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // History is loaded first so the menu exists before AddFileHistory puts the opened
            // file at the top.
            LoadFileHistry();
            string[] argv = Environment.GetCommandLineArgs();
            // The first argument is the program itself, so a length of 1 means no file was passed.
            if (argv.Length.Equals(1))
            {
                return;
            }

            // One file opens it and browses its whole folder tree; several files limit browsing to
            // those that pass the extension filter, starting with the first of them.
            if (argv.Length.Equals(2))
            {
                FileNameList = GetImageFiles(argv[1]);
                FileName = argv[1];
            }
            else
            {
                FileNameList = GetImageFiles(argv);
                FileName = FileNameList[0];
            }

            if (!LoadImage()) { return; }
            SetPictureInfoText();
            WindowsResize();
            AddFileHistory(FileName, false);
        }


        protected override void OnClosed(EventArgs e)
        {
            base.OnClosed(e);
            // Runs after the form has closed, so the saved list is the menu as it stands at exit.
            SaveFileHistry();
        }


        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            // All drawing goes through ImageInfo using the rectangles that the scroll, drag, wheel
            // and resize handlers keep up to date.
            ImageInfo.DrawImage(e.Graphics, DesRect, SrcRect);
        }


        protected override void OnPaintBackground(PaintEventArgs e)
        {
            //マウスドラッグ中に表示が乱れるため、何もしない。
        }


        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            base.OnKeyPress(e);
            // Keys.Escape cast to char is the ESC character, 27; any other key is ignored.
            if (!e.KeyChar.Equals((char)Keys.Escape))
            {
                return;
            }
            Close();
        }


        private void ExitMenuItem_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void AboutMenuItem_Click(object sender, EventArgs e)
        {
            AboutBox AboutBox = new AboutBox();
            AboutBox.ShowDialog();
        }


        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            if (!e.Button.Equals(MouseButtons.Left))
            {
                return;
            }
            // Records where the drag starts; OnMouseMove measures the offset from this point and
            // from the scroll position at that moment.
            Cursor = RockCursor;
            ClickedPoint = e.Location;
            OldScrollPos = AutoScrollPosition;
        }


        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            if (!e.Button.Equals(MouseButtons.Left))
            {
                return;
            }
            Cursor = PaperCursor;
        }


        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (!e.Button.Equals(MouseButtons.Left))
            {
                return;
            }
            if (!(HScroll || VScroll))
            {
                return;
            }
            // The AutoScrollPosition getter returns negative offsets but the setter takes positive
            // ones, hence the negation. E.g. OldScrollPos (-100, -50) and a 30-pixel drag to the
            // right give (70, 50), so the image moves with the cursor.
            AutoScrollPosition = new Point(-OldScrollPos.X - (e.X - ClickedPoint.X), -OldScrollPos.Y - (e.Y - ClickedPoint.Y));
            // On an axis whose offset is positive (image centered, narrower than the window) the
            // offset is kept and the other axis follows AutoScrollPosition; when neither is
            // positive both follow it. The same steps appear in OnScroll and OnMouseWheel.
            int x = -SrcRect.X;
            int y = -SrcRect.Y;
            if (x > 0)
            {
                y = AutoScrollPosition.Y;
            }
            else
            {
                x = AutoScrollPosition.X;
            }

            if (y > 0)
            {
                x = AutoScrollPosition.X;
            }
            else
            {
                y = AutoScrollPosition.Y;
            }
            SrcRect = new Rectangle(-x, -y, ClientSize.Width, ClientSize.Height);
            DesRect = new Rectangle(0, 0, SrcRect.Width, SrcRect.Height);
            Invalidate();
        }


        protected override void OnMouseDoubleClick(MouseEventArgs e)
        {
            base.OnMouseDoubleClick(e);
            if (!e.Button.Equals(MouseButtons.Left))
            {
                return;
            }
            if (string.IsNullOrEmpty(FileName))
            {
                return;
            }
            int index;
            // If FileName is not in the list, IndexOf gives -1 and the next index is 0; from the
            // last entry it wraps to 0, e.g. with 3 files index 2 goes to 0.
            index = FileNameList.IndexOf(FileName);
            FileName = FileNameList[index < FileNameList.Count - 1 ? index + 1 : 0];

            if (!LoadImage()) { return; }
            SetPictureInfoText();
            WindowsResize();
            AddFileHistory(FileName, false);
        }


        protected override void OnDragEnter(DragEventArgs drgevent)
        {
            base.OnDragEnter(drgevent);
            // Only file drops are accepted; AllowDrop is set in the designer, without which these
            // events never fire.
            if (drgevent.Data.GetDataPresent(DataFormats.FileDrop))
            {
                drgevent.Effect = DragDropEffects.Copy;
            }
            else
            {
                drgevent.Effect = DragDropEffects.None;
            }
        }

        protected override void OnDragDrop(DragEventArgs drgevent)
        {
            base.OnDragDrop(drgevent);
            FileNameList.Clear();
            string[] drags = (string[])drgevent.Data.GetData(DataFormats.FileDrop, false);
            // Same rule as the command line: a single item browses its folder tree, several items
            // browse only the image files among them.
            if (drags.Length.Equals(1))
            {
                FileNameList = GetImageFiles(drags[0]);
                FileName = drags[0];
            }
            else
            {
                FileNameList = GetImageFiles(drags);
                FileName = FileNameList[0];
            }

            if (!LoadImage()) { return; }
            SetPictureInfoText();
            WindowsResize();
            AddFileHistory(FileName, false);
        }


        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            if (string.IsNullOrEmpty(FileName))
            {
                return;
            }
            int x, y;
            // Starts from the current offsets so an axis with no matching case below keeps its
            // position.
            x = -SrcRect.X;
            y = -SrcRect.Y;
            // Window wider than the image: the image is centered, e.g. client 800 and image 600
            // give x = 100, so SrcRect.X = -100.
            if (ClientSize.Width > ImageInfo.ScaleSize.Width)
            {
                x = (ClientSize.Width - ImageInfo.ScaleSize.Width) / 2;
            }
            else if (ClientSize.Width.Equals(ImageInfo.ScaleSize.Width))
            {
                x = 0;
            }
            else if (AutoScrollPosition.X < 0 || ClientSize.Width > ImageInfo.ScaleSize.Width)
            {
                if (AutoScrollPosition.X <= ClientSize.Width - ImageInfo.ScaleSize.Width)
                {
                    x = AutoScrollPosition.X - (ImageInfo.ScaleSize.Width - ClientSize.Width + AutoScrollPosition.X);
                }
            }
            else
            {
                x = 0;
            }

            // The vertical offset follows the same rules as the horizontal one, using heights.
            if (ClientSize.Height > ImageInfo.ScaleSize.Height)
            {
                y = (ClientSize.Height - ImageInfo.ScaleSize.Height) / 2;
            }
            else if (ClientSize.Height.Equals(ImageInfo.ScaleSize.Height))
            {
                y = 0;
            }
            else if (AutoScrollPosition.Y < 0 || ClientSize.Height > ImageInfo.ScaleSize.Height)
            {
                if (AutoScrollPosition.Y <= ClientSize.Height - ImageInfo.ScaleSize.Height)
                {
                    y = AutoScrollPosition.Y - (ImageInfo.ScaleSize.Height - ClientSize.Height + AutoScrollPosition.Y);
                }
            }
            else
            {
                y = 0;
            }

            SrcRect = new Rectangle(-x, -y, ClientSize.Width, ClientSize.Height);
            DesRect = new Rectangle(0, 0, SrcRect.Width, SrcRect.Height);
            Invalidate();
        }


        /// <summary>
        /// After a scroll bar moves, the rectangles are rebuilt from AutoScrollPosition so the
        /// painted part matches the bars.
        /// </summary>
        protected override void OnScroll(ScrollEventArgs se)
        {
            base.OnScroll(se);
            int x = -SrcRect.X;
            int y = -SrcRect.Y;
            if (x > 0)
            {
                y = AutoScrollPosition.Y;
            }
            else
            {
                x = AutoScrollPosition.X;
            }

            if (y > 0)
            {
                x = AutoScrollPosition.X;
            }
            else
            {
                y = AutoScrollPosition.Y;
            }
            SrcRect = new Rectangle(-x, -y, ClientSize.Width, ClientSize.Height);
            DesRect = new Rectangle(0, 0, SrcRect.Width, SrcRect.Height);
            Invalidate();
        }

        protected override void OnMouseWheel(MouseEventArgs e)
        {
            base.OnMouseWheel(e);
            // With no scroll bars the wheel leaves the picture as it is; otherwise the rectangles
            // are rebuilt after the base class has scrolled.
            if (!(HScroll || VScroll))
            {
                return;
            }
            int x = -SrcRect.X;
            int y = -SrcRect.Y;
            if (x > 0)
            {
                y = AutoScrollPosition.Y;
            }
            else
            {
                x = AutoScrollPosition.X;
            }

            if (y > 0)
            {
                x = AutoScrollPosition.X;
            }
            else
            {
                y = AutoScrollPosition.Y;
            }
            SrcRect = new Rectangle(-x, -y, ClientSize.Width, ClientSize.Height);
            DesRect = new Rectangle(0, 0, SrcRect.Width, SrcRect.Height);
            Invalidate();
        }


        private void RecentlyUsedFilesClearMenuItem_Click(object sender, EventArgs e)
        {
            // Leaves only a separator and a disabled clear item; the list saved at close is then
            // empty. LoadFileHistry also calls this to build the empty menu.
            RecentlyUsedFilesMenuItem.DropDownItems.Clear();
            RecentlyUsedFilesMenuItem.DropDownItems.Add(new ToolStripSeparator());

            var Item = new ToolStripMenuItem
            {
                Text = "履歴をクリア(&C)",
                Enabled = false
            };
            Item.Click += new EventHandler(this.RecentlyUsedFilesClearMenuItem_Click);
            RecentlyUsedFilesMenuItem.DropDownItems.Add(Item);
        }

        private void OpenFileMenuItem_Click(object sender, EventArgs e)
        {
            var openFileDialog = new OpenFileDialog()
            {
                Title = Properties.Resources.OpenFileDialogTitle,
                Filter = Properties.Resources.OpenFileDialogFilter,
                Multiselect = true
            };
            if (!openFileDialog.ShowDialog().Equals(DialogResult.OK))
            {
                return;
            }
            FileNameList.Clear();
            FileName = openFileDialog.FileName;
            // Several selections browse just those files; a single selection browses its whole
            // folder tree. FileName is the first selected file.
            if (openFileDialog.FileNames.Length > 1)
            {
                FileNameList = GetImageFiles(openFileDialog.FileNames);
            }
            else
            {
                FileNameList = GetImageFiles(FileName);
            }

            if (!LoadImage()) { return; }
            SetPictureInfoText();
            WindowsResize();
            AddFileHistory(FileName, false);
        }


        private List<string> GetFileHistry()
        {
            List<string> HistoryFiles = new List<string>();
            foreach (object Menuitem in RecentlyUsedFilesMenuItem.DropDownItems)
            {
                // Only exact ToolStripMenuItem entries are read, so the separator is skipped; the
                // clear item has no Tag and is skipped too. The result follows menu order, which
                // AddFileHistory relies on.
                if (Menuitem.GetType().Equals(typeof(ToolStripMenuItem)) is false)
                {
                    continue;
                }
                ToolStripMenuItem HistoryMenuItem = (ToolStripMenuItem)Menuitem;
                if (!string.IsNullOrEmpty((string)HistoryMenuItem.Tag))
                {
                    HistoryFiles.Add((string)HistoryMenuItem.Tag);
                }
            }
            return HistoryFiles;
        }


        private void SaveFileHistry()
        {
            List<ToolStripMenuItem> ToolStrips = new List<ToolStripMenuItem>();
            foreach (var DropDownItem in RecentlyUsedFilesMenuItem.DropDownItems)
            {
                // Casting the separator throws, and the empty catch skips it; entries whose file
                // no longer exists are dropped as well.
                try
                {
                    ToolStripMenuItem ToolStrip = (ToolStripMenuItem)DropDownItem;
                    if (!string.IsNullOrEmpty((string)ToolStrip.Tag) && System.IO.File.Exists((string)ToolStrip.Tag))
                    {
                        ToolStrips.Add(ToolStrip);
                    }
                }
                catch
                {
                }
            }

            List<string> sl = new List<string>();
            foreach (ToolStripMenuItem ts in ToolStrips)
            {
                sl.Add((string)ts.Tag);
            }

            // The list is written as XML to the history file in the startup folder, replacing what
            // was there.
            System.Xml.Serialization.XmlSerializer serializer = new System.Xml.Serialization.XmlSerializer(typeof(List<string>));
            using (StreamWriter sw = new StreamWriter(Application.StartupPath + "\\" + Properties.Resources.HistoriesFile))
            {
                serializer.Serialize(sw, sl);
            }
        }

        private void AddFileHistory(string filename, bool LoadFlag)
        {
            // The history paths come first in the menu, so a path's index here is also its index
            // among the menu items, and RemoveAt takes out its old entry.
            List<string> HistoryFiles = GetFileHistry();

            ToolStripMenuItem Item = new ToolStripMenuItem
            {
                Text = filename,
                Tag = filename
            };
            Item.Click += new EventHandler(RecentlyUsedFilesMenuItem_Click);

            // When loading, entries are appended in their saved order before the separator and
            // clear item exist; otherwise the file moves to the top, so each path appears only
            // once.
            if (LoadFlag)
            {
                RecentlyUsedFilesMenuItem.DropDownItems.Add(Item);
            }
            else
            {
                int index = HistoryFiles.IndexOf(filename);
                if (!index.Equals(-1))
                {
                    RecentlyUsedFilesMenuItem.DropDownItems.RemoveAt(index);
                }
                RecentlyUsedFilesMenuItem.DropDownItems.Insert(0, Item);
                // The clear item, last in the menu, has something to clear again.
                RecentlyUsedFilesMenuItem.DropDownItems[RecentlyUsedFilesMenuItem.DropDownItems.Count - 1].Enabled = true;
            }

            // Not counting the separator and clear item, more than 15 history entries drop the
            // entry just before them, the oldest one.
            if (RecentlyUsedFilesMenuItem.DropDownItems.Count - 2 > 15)
            {
                RecentlyUsedFilesMenuItem.DropDownItems.RemoveAt(RecentlyUsedFilesMenuItem.DropDownItems.Count - 2 - 1);
            }
        }


        private void LoadFileHistry()
        {
            if (!File.Exists(Application.StartupPath + "\\" + Properties.Resources.HistoriesFile))
            {
                // With no saved list the menu still gets its separator and clear item.
                RecentlyUsedFilesClearMenuItem_Click(this, EventArgs.Empty);
                return;
            }

            System.Xml.Serialization.XmlSerializer serializer = new System.Xml.Serialization.XmlSerializer(typeof(List<string>));
            using (StreamReader sr = new StreamReader(Application.StartupPath + "\\" + Properties.Resources.HistoriesFile))
            {
                List<string> list = (List<string>)serializer.Deserialize(sr);
                // Distinct keeps the first copy of each repeated path, in its original order.
                list = list.Distinct().ToList();

                foreach (string item in list)
                {
                    AddFileHistory(item, true);
                }
                RecentlyUsedFilesMenuItem.DropDownItems.Add(new ToolStripSeparator());

                var Item = new ToolStripMenuItem
                {
                    Text = "履歴をクリア(&C)",
                    Enabled = (list.Count.Equals(0) ? false : true)
                };
                Item.Click += new EventHandler(RecentlyUsedFilesClearMenuItem_Click);
                RecentlyUsedFilesMenuItem.DropDownItems.Add(Item);
            }
        }


        private void RecentlyUsedFilesMenuItem_Click(object sender, EventArgs e)
        {
            // Fired only by history items built in AddFileHistory, whose Tag holds the full path;
            // the folder tree of that file becomes the new browse list.
            var mItem = (ToolStripMenuItem)sender;
            FileName = (string)mItem.Tag;
            FileNameList.Clear();
            FileNameList = GetImageFiles(FileName);

            if (!LoadImage()) { return; }
            SetPictureInfoText();
            WindowsResize();
            AddFileHistory(FileName, false);
        }
    }
}
