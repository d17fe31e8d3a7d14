/*
 * These tests drive the viewer's main form through its non-public members using reflection, on a
 * real form that has been shown. They check the title text, scaling, browsing, panning,
 * recent-file history, error messages and closing. Each test gets its own temporary folder and a
 * ViewerForm that skips start-up, and Dispose releases both. Picture writes blank PNGs of a chosen
 * size. Open replays the steps of loading a file in a fixed order. NextMessage runs an action
 * while a timer closes whatever dialog that action brings up.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

namespace SimpleViewer.Tests
{
    /// <summary>
    /// MainForm without its start-up: OnLoad would read the test runner's own command line.
    /// </summary>
    public class ViewerForm : MainForm
    {
        /// <summary>
        /// Because base.OnLoad is not called, the Load event is never raised, so no Load handler
        /// runs either.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
        }
    }

    /// <summary> Runs MainForm's own handlers on a real form under Xvfb. </summary>
    public class MainFormTests : IDisposable
    {
        /// <summary>
        /// xUnit creates a new instance for each test, so every test gets a fresh folder named by a
        /// hyphen-free GUID.
        /// </summary>
        readonly string dir = Path.Combine(Path.GetTempPath(), "sv-" + Guid.NewGuid().ToString("N"));
        readonly MainForm form = new ViewerForm();

        public MainFormTests()
        {
            Directory.CreateDirectory(dir);
        }

        public void Dispose()
        {
            form.Dispose();
            // Deletes the folder recursively, along with every picture and text file a test wrote,
            // after the form is disposed.
            Directory.Delete(dir, true);
        }

        string Picture(string name, int w, int h)
        {
            string path = Path.Combine(dir, name);
            // The 24-bit pixel format is what gives the "24 BBP" depth shown in the title.
            using (var bmp = new Bitmap(w, h, PixelFormat.Format24bppRgb))
                bmp.Save(path, ImageFormat.Png);
            return path;
        }

        /// <summary>
        /// Members are looked up on MainForm itself, because private members of a base type are not
        /// found through the derived type. A misspelt name makes GetProperty return null and fails
        /// with NullReferenceException.
        /// </summary>
        object Get(string name) => typeof(MainForm).GetProperty(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
        void Set(string name, object v) => typeof(MainForm).GetProperty(name, BindingFlags.NonPublic | BindingFlags.Instance).SetValue(form, v);
        /// <summary>
        /// Picks the first non-public method with the same number of arguments whose first
        /// parameter accepts the first argument, or where that argument is null. Overloads that
        /// differ only in later parameters are not told apart.
        /// </summary>
        object Call(string name, params object[] args) =>
            typeof(MainForm).GetMethods(BindingFlags.NonPublic | BindingFlags.Instance)
                .First(m => m.Name == name && m.GetParameters().Length == args.Length && (args.Length == 0 || m.GetParameters()[0].ParameterType.IsInstanceOfType(args[0]) || args[0] == null))
                .Invoke(form, args);

        ToolStripMenuItem Menu(string name) =>
            (ToolStripMenuItem)typeof(MainForm).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);

        /// <summary> Opens a file the way the dialog, history and double-click handlers do. </summary>
        bool Open(string path)
        {
            // The list is built from the file being opened, so the folder's images become the
            // browse set.
            Set("FileName", path);
            Set("FileNameList", Call("GetImageFiles", path));
            // When LoadImage returns false, the title, resize and history steps are skipped and
            // the helper returns false.
            if (!(bool)Call("LoadImage")) return false;
            Call("SetPictureInfoText");
            Call("WindowsResize");
            Call("AddFileHistory", path, false);
            return true;
        }

        /// <summary> Closes the next message box and returns its text. </summary>
        string NextMessage(Action action)
        {
            string text = null;
            // A Windows Forms timer ticks on the UI thread, so it still fires while a modal
            // message box runs its own message loop inside the action.
            var timer = new Timer { Interval = 200 };
            timer.Tick += (s, e) =>
            {
                // The open forms are copied to a list first, because closing a form changes
                // Application.OpenForms during the loop.
                foreach (Form f in Application.OpenForms.Cast<Form>().ToList())
                {
                    if (f == form) continue;
                    // The private msgbox_text field is read if the dialog type has one; otherwise
                    // the window caption is used.
                    var field = f.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
                    text = (string)field?.GetValue(f) ?? f.Text;
                    timer.Stop();
                    f.Close();
                }
            };
            timer.Start();
            action();
            // Stops the timer even if no dialog ever appeared.
            timer.Stop();
            return text;
        }

        [Fact]
        public void TitleShowsNameSizeDepthAndRatio()
        {
            string a = Picture("a.png", 4000, 3000);
            form.Show();
            Assert.True(Open(a));
            var info = (ImageFileInfo)Get("ImageInfo");
            // The ratio is read back from the form because it depends on the client area available
            // on the screen.
            Assert.Equal(string.Format("a.png (4000 x 3000 x 24 BBP {0}%)", info.ReductioRatio), form.Text);
            Assert.True(info.ReductioRatio < 100);
            Assert.True(info.ScaleSize.Width <= info.MaxClientSize.Width && info.ScaleSize.Height <= info.MaxClientSize.Height);
        }

        [Fact]
        public void RealSizeAndFitToWindowSwitch()
        {
            form.Show();
            Open(Picture("a.png", 4000, 3000));
            // The handler is invoked directly, with the test instance as the sender.
            Call("RealImageMenuItem_Click", this, EventArgs.Empty);
            var info = (ImageFileInfo)Get("ImageInfo");
            Assert.Equal(new Size(4000, 3000), info.ScaleSize);
            Assert.EndsWith("100%)", form.Text);
            Assert.Equal(new Size(4000, 3000), form.AutoScrollMinSize);
            Call("ScaleImageMenuItem_Click", this, EventArgs.Empty);
            Assert.True(info.ScaleSize.Width < 4000);
            // Once fit-to-window is active again, its own menu item is disabled.
            Assert.False(Menu("ScaleImageMenuItem").Enabled);
        }

        [Fact]
        public void SmallPictureIsNeverEnlargedAndRealSizeIsOff()
        {
            form.Show();
            // A 30 x 20 picture fits the window, so it stays at 100% and switching to real size is
            // pointless.
            Open(Picture("b.png", 30, 20));
            var info = (ImageFileInfo)Get("ImageInfo");
            Assert.Equal(new Size(30, 20), info.ScaleSize);
            Assert.False(Menu("RealImageMenuItem").Enabled);
        }

        [Fact]
        public void DoubleClickShowsNextAndWrapsToFirst()
        {
            string a = Picture("a.png", 40, 30), b = Picture("b.png", 40, 30);
            form.Show();
            Open(a);
            var list = (List<string>)Get("FileNameList");
            Assert.Equal(2, list.Count);
            // A left double click at (5, 5).
            var click = new MouseEventArgs(MouseButtons.Left, 2, 5, 5, 0);
            Call("OnMouseDoubleClick", click);
            Assert.Equal(list[1], Get("FileName"));
            Call("OnMouseDoubleClick", click);
            // A double click on the last file wraps back to index 0.
            Assert.Equal(list[0], Get("FileName"));
        }

        [Fact]
        public void SeveralFilesBrowseOnlyTheImagesGiven()
        {
            string a = Picture("a.png", 40, 30), b = Picture("b.png", 40, 30);
            Picture("c.png", 40, 30);
            // The array is cast to object so it is passed as one argument. The first entry stands
            // for the program path, x.txt does not exist, and c.png is not named, so only a and b
            // remain.
            var list = (List<string>)Call("GetImageFiles", (object)new[] { "SimpleViewer.exe", a, b, Path.Combine(dir, "x.txt") });
            Assert.Equal(new[] { a, b }, list);
        }

        [Fact]
        public void DroppedFilesAreBrowsed()
        {
            string a = Picture("a.png", 40, 30), b = Picture("b.png", 50, 30);
            Picture("c.png", 40, 30);
            form.Show();
            // The drop order b, a is kept, and the first dropped file is the one displayed.
            var data = new DataObject(DataFormats.FileDrop, new[] { b, a });
            Call("OnDragDrop", new DragEventArgs(data, 0, 0, 0, DragDropEffects.Copy, DragDropEffects.Copy));
            Assert.Equal(new List<string> { b, a }, Get("FileNameList"));
            Assert.StartsWith("b.png (50 x 30", form.Text);
        }

        [Fact]
        public void DragPansThePicture()
        {
            form.Show();
            Open(Picture("a.png", 4000, 3000));
            Call("RealImageMenuItem_Click", this, EventArgs.Empty);
            // Dragging from (300, 300) to (200, 250) moves the view 100 right and 50 down.
            // AutoScrollPosition reports that offset as negative, while the source rectangle's
            // location is positive.
            Call("OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, 300, 300, 0));
            Call("OnMouseMove", new MouseEventArgs(MouseButtons.Left, 0, 200, 250, 0));
            Assert.Equal(new Point(-100, -50), form.AutoScrollPosition);
            Assert.Equal(new Point(100, 50), ((Rectangle)Get("SrcRect")).Location);
        }

        [Fact]
        public void ResizeCentresASmallPicture()
        {
            form.Show();
            Open(Picture("b.png", 30, 20));
            // (430 − 30) / 2 = 200 and (320 − 20) / 2 = 150, so a negative source offset centres
            // the picture.
            form.ClientSize = new Size(430, 320);
            Assert.Equal(new Point(-200, -150), ((Rectangle)Get("SrcRect")).Location);
        }

        [Fact]
        public void RecentFilesKeepFifteenNewestFirstAndClear()
        {
            form.Show();
            // Stored history is loaded first. Then 17 files are added, only the 15 newest are
            // kept, and 16.png comes first.
            Call("LoadFileHistry");
            for (int i = 0; i < 17; i++)
                Call("AddFileHistory", Picture(i + ".png", 4, 4), false);
            var history = (List<string>)Call("GetFileHistry");
            Assert.Equal(15, history.Count);
            Assert.Equal(Path.Combine(dir, "16.png"), history[0]);
            // The last drop-down item is taken to be the clear command.
            var clear = Menu("RecentlyUsedFilesMenuItem").DropDownItems.Cast<ToolStripItem>().Last();
            Assert.True(clear.Enabled);
            clear.PerformClick();
            Assert.Empty((List<string>)Call("GetFileHistry"));
        }

        [Fact]
        public void RecentFilesAreSavedOnCloseAndLoadedOnStart()
        {
            string a = Picture("a.png", 4, 4), b = Picture("b.png", 4, 4);
            form.Show();
            Call("AddFileHistory", a, false);
            Call("AddFileHistory", b, false);
            // Closing the form saves the history, and the second form reads it back. Only the
            // first two entries are compared, because stored history may hold files from other
            // runs.
            form.Close();
            using (var next = new ViewerForm())
            {
                next.Show();
                typeof(MainForm).GetMethod("LoadFileHistry", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(next, null);
                var history = (List<string>)typeof(MainForm).GetMethod("GetFileHistry", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(next, null);
                Assert.Equal(new[] { b, a }, history.Take(2));
            }
        }

        [Fact]
        public void UnsupportedAndCorruptFilesAreReportedAndTheViewerStaysUsable()
        {
            string a = Picture("a.png", 40, 30);
            // x.txt has an unsupported extension, and bad.png has an image extension but text
            // contents.
            File.WriteAllText(Path.Combine(dir, "x.txt"), "x");
            File.WriteAllText(Path.Combine(dir, "bad.png"), "not a picture");
            form.Show();
            Open(a);
            string unsupported = NextMessage(() => Assert.False(Open(Path.Combine(dir, "x.txt"))));
            Assert.Contains("対応していない", unsupported);
            string corrupt = NextMessage(() => Assert.False(Open(Path.Combine(dir, "bad.png"))));
            Assert.Contains("bad.png を読み込めません", corrupt);
            // After two failures, a valid file still opens and sets the title.
            Assert.True(Open(a));
            Assert.StartsWith("a.png (40 x 30", form.Text);
        }

        [Fact]
        public void AboutShowsNameAndVersion()
        {
            using (var about = new AboutBox())
            {
                Assert.Contains(about.Controls.OfType<Label>(), l => l.Text.Contains("SimpleViewer") && l.Text.Contains("1.0.0"));
                // The dialog's only button closes it with OK.
                Assert.Equal(DialogResult.OK, about.Controls.OfType<Button>().Single().DialogResult);
            }
        }

        [Fact]
        public void EscapeAndExitMenuClose()
        {
            form.Show();
            Call("OnKeyPress", new KeyPressEventArgs('a'));
            Assert.True(form.Visible);
            // Character 27 is Escape, which hides the form, while 'a' is ignored.
            Call("OnKeyPress", new KeyPressEventArgs((char)27));
            Assert.False(form.Visible);
            using (var other = new ViewerForm())
            {
                other.Show();
                // A second form is used because the first one is already hidden.
                typeof(MainForm).GetMethod("ExitMenuItem_Click", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(other, new object[] { this, EventArgs.Empty });
                Assert.False(other.Visible);
            }
        }
    }
}
