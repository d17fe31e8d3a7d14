/*
 * The "SimpleViewerについて" dialog: the program's name and version from its assembly attributes,
 * closed with OK.
 */
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;

namespace SimpleViewer
{
    public class AboutBox : Form
    {
        public AboutBox()
        {
            var assembly = Assembly.GetExecutingAssembly();
            string product = assembly.GetCustomAttribute<AssemblyProductAttribute>().Product;
            Text = product + "について";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            // The chained assignment sets all three properties to false.
            MaximizeBox = MinimizeBox = ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(280, 110);

            var label = new Label
            {
                Text = product + "\nバージョン " + assembly.GetName().Version,
                Location = new Point(12, 12),
                Size = new Size(256, 50)
            };
            // Pressing a button with a DialogResult closes the modal form with OK.
            var ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Location = new Point(193, 72) };
            Controls.Add(label);
            Controls.Add(ok);
            // Both Enter and Esc press OK.
            AcceptButton = CancelButton = ok;
        }
    }
}
