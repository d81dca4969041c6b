/*
 * Shows a one-button form that records setup flags in the registry, then starts volumex.exe from
 * the folder this program runs from and closes. Whether a PocketShield key exists under the
 * current user decides two things: the label text, and whether a second flag is written under the
 * local machine.
 */
using System;
using System.Diagnostics;
using System.Reflection;
using System.Windows.Forms;
using Microsoft.Win32;

namespace Volumex
{
    // First-time setup, started by volumex.exe with "init".
    public class Settings : Form
    {
        /// <summary>
        /// Read once when the form is built, so a PocketShield key created after that is not seen
        /// by this form.
        /// </summary>
        private bool ps = Registry.CurrentUser.OpenSubKey("Software\\PocketShield") != null;
        private Label label = new Label();
        private Button ok = new Button();

        public Settings()
        {
            Text = "Volumex settings";
            label.Text = ps ? "PocketShield is installed too: OK starts Volumex beside it." : "OK sets up Volumex.";
            label.Dock = DockStyle.Fill;
            ok.Text = "OK";
            ok.Dock = DockStyle.Bottom;
            ok.Click += new EventHandler(this.ok_Click);
            Controls.Add(label);
            Controls.Add(ok);
        }

        private void ok_Click(object sender, EventArgs e)
        {
            Record(Registry.CurrentUser, "Volicon");
            if (ps)
            {
                Record(Registry.LocalMachine, "PSwarning");
            }
            string folder = Assembly.GetExecutingAssembly().GetName().CodeBase;
            // Keeps everything up to and including the last backslash; for example, \Program
            // Files\Volumex\settings.exe gives \Program Files\Volumex\.
            folder = folder.Substring(0, folder.LastIndexOf("\\") + 1);
            Process.Start(folder + "volumex.exe");
            Close();
        }

        // Closing the key writes it, for the Volumex that is started next.
        public static void Record(RegistryKey root, string name)
        {
            RegistryKey key = root.CreateSubKey("Software\\ELBENOR Prideto\\Volumex");
            key.SetValue(name, 1);
            key.Close();
        }

        [MTAThread]
        static void Main()
        {
            Application.Run(new Settings());
        }
    }
}
