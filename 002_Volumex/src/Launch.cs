/*
 * Starts the app through a form that is never meant to be seen. Its load handler reads registry
 * flags and either creates a VolController or starts volumexsettings.exe with the argument "init"
 * and exits. A controller, once created, is kept in the form's field until the form closes, and
 * then CloseController is called.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.Data;
using System.Windows.Forms;
using System.Diagnostics;
using Microsoft.Win32;

namespace Volumex
{
	public class Launch : System.Windows.Forms.Form
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components;
		/// <summary>
		/// Stays null when the load handler hands off to the settings program, which is why
		/// Launch_Closing checks it.
		/// </summary>
		private VolController controller;

		


		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            SuspendLayout();
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            ClientSize = new System.Drawing.Size(240, 294);
            this.MinimizeBox = false;
            this.Name = "Launch";
            this.Load += new System.EventHandler(this.Launch_Load);
            this.Activated += new System.EventHandler(this.Launch_Activated);
            this.Closing += new System.ComponentModel.CancelEventHandler(this.Launch_Closing);
            this.ResumeLayout(false);

		}
		#endregion

		public Launch()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

		}

        private void Launch_Load(object sender, System.EventArgs e)
        {
            string folder = System.Reflection.Assembly.GetExecutingAssembly().GetName().CodeBase;
            // Keeps the trailing backslash so a file name can be appended, e.g. "\Program
            // Files\Volumex\Volumex.exe" becomes "\Program Files\Volumex\".
            folder = folder.Substring(0, folder.LastIndexOf("\\") + 1);

            // Makes sure the machine key exists, so reading PSwarning below returns the default 0
            // instead of null, which the unguarded int casts could not convert.
            Registry.LocalMachine.CreateSubKey("Software\\ELBENOR Prideto\\Volumex").Close();

            // Goes on when the user value Volicon is positive or the machine flag PSwarning equals
            // 1. Otherwise the settings program runs first.
            if ((int)(Microsoft.Win32.Registry.GetValue("HKEY_CURRENT_USER\\Software\\ELBENOR Prideto\\Volumex", "Volicon", 0) ?? 0) > 0 ||
                (int)Microsoft.Win32.Registry.GetValue("HKEY_LOCAL_MACHINE\\Software\\ELBENOR Prideto\\Volumex", "PSwarning", 0) == 1)
            {
                if (detectPS())
                {

                    // When the detected key is present, the controller starts only if PSwarning is
                    // 1.
                    if ((int)Microsoft.Win32.Registry.GetValue("HKEY_LOCAL_MACHINE\\Software\\ELBENOR Prideto\\Volumex", "PSwarning", 0) == 1)
                    {
                        controller = new VolController();

                    }
                    else
                    {
                        Process.Start(folder + "volumexsettings.exe", "init");
                        Application.Exit();

                    }
                }
                else
                {
                    controller = new VolController();
                }
                // Runs after either inner branch, including the hand-off, so the flag is cleared
                // after each such check.
                Registry.SetValue("HKEY_LOCAL_MACHINE\\Software\\ELBENOR Prideto\\Volumex", "PSwarning", 0);
            }
            else
            {
                Process.Start(folder + "volumexsettings.exe", "init");
                Application.Exit();
            }
        }

        private bool detectPS()
        {
            // Only whether the key exists matters, so it is closed straight away.
            RegistryKey ps = Registry.CurrentUser.OpenSubKey("Software\\PocketShield");
            if (ps != null)
            {
                ps.Close();
                return true;
            }
            return false;
        }

        /// <summary>
        /// Left empty so that no background is drawn.
        /// </summary>
        protected override void OnPaintBackground(System.Windows.Forms.PaintEventArgs e)
        {
        }

        private void Launch_Activated(object sender, System.EventArgs e)
        {
            // Hides the form each time it becomes active.
            this.Hide();
        }

        private void Launch_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (controller != null)
            {
                controller.CloseController();
            }
        }
    }
}
