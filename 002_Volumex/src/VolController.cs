/*
 * Draws a small speaker icon in a borderless, always-on-top 24 by 24 window at the top-left corner
 * of the screen. A tap on it reads the current wave-out volume into a slider and shows a separate
 * panel that holds the slider. Moving the slider writes its value to both stereo channels at once.
 * Closing the panel only hides it, so the same panel is reused until CloseController.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace Volumex
{
    // The "Volumex" window; a tap on it opens the volume panel.
    public class VolController
    {
        [DllImport("coredll")]
        private static extern int waveOutGetVolume(IntPtr hwo, out uint pdwVolume);
        [DllImport("coredll")]
        private static extern int waveOutSetVolume(IntPtr hwo, uint dwVolume);
        private Form icon = new Form();
        private Form panel = new Form();
        private TrackBar bar = new TrackBar();

        public VolController()
        {
            icon.Text = "Volumex";
            icon.FormBorderStyle = FormBorderStyle.None;
            icon.TopMost = true;
            icon.StartPosition = FormStartPosition.Manual;
            icon.Bounds = new Rectangle(0, 0, 24, 24);
            icon.Paint += new PaintEventHandler(this.icon_Paint);
            icon.MouseUp += new MouseEventHandler(this.icon_MouseUp);
            panel.Text = "Volume";
            panel.Closing += new CancelEventHandler(this.panel_Closing);
            bar.Maximum = 0xFFFF;
            bar.TickFrequency = bar.LargeChange = 0x1000;
            bar.Dock = DockStyle.Fill;
            bar.ValueChanged += new EventHandler(this.bar_ValueChanged);
            panel.Controls.Add(bar);
            icon.Show();
        }

        private void icon_Paint(object sender, PaintEventArgs e)
        {
            e.Graphics.FillRectangle(Brushes.Black, 4, 9, 5, 6);
            e.Graphics.FillPolygon(Brushes.Black, new Point[] { new Point(8, 9), new Point(16, 3), new Point(16, 21), new Point(8, 15) });
        }

        private void icon_MouseUp(object sender, MouseEventArgs e)
        {
            uint volume;
            waveOutGetVolume(IntPtr.Zero, out volume);
            // Only the low word is read, which is the left channel. Assigning it raises
            // ValueChanged when the value differs, and that handler writes the same level back to
            // both channels.
            bar.Value = (int)(volume & 0xFFFF);
            panel.Show();
            panel.BringToFront();
        }

        private void bar_ValueChanged(object sender, EventArgs e)
        {
            // Copies the slider value into both 16-bit halves; for example, 0x1234 becomes
            // 0x12341234.
            waveOutSetVolume(IntPtr.Zero, (uint)(bar.Value << 16 | bar.Value));
        }

        private void panel_Closing(object sender, CancelEventArgs e)
        {
            e.Cancel = true;
            panel.Hide();
        }

        public void CloseController()
        {
            // The panel is disposed rather than closed, because panel_Closing turns every close
            // into a hide.
            panel.Dispose();
            icon.Close();
        }
    }
}
