using System;
using System.Windows.Forms;
using System.Runtime.InteropServices;

namespace Lock
{
    class Program
    {
        static IntPtr win;
        [DllImport("coredll")]
        private static extern bool SetForegroundWindow(IntPtr hWnd);
        [DllImport("coredll")]
        private static extern IntPtr SendMessage(IntPtr hWnd, int Msg, int wParam, int lParam);
        [DllImport("coredll")]
        public static extern IntPtr FindWindow(string _ClassName, string _WindowName);
        [DllImport("coredll")]
        public static extern void keybd_event(byte bVk, int bScan, int dwFlags, IntPtr dwExtraInfo);
        private static void openVolume()
        { 
            SetForegroundWindow(win);
            // 0x202 is WM_LBUTTONUP, sent as a tap at x=0, y=1. It goes after SetForegroundWindow
            // so the window is in front first.
            SendMessage(win, 0x202, 0, MakeLParam(0, 1));

        }
        private static int MakeLParam(int LoWord, int HiWord)
        {
            // Low word is masked to 16 bits. MakeLParam(0, 1) gives 0x00010000 (65536).
            return (HiWord << 16) | (LoWord & 0xffff);
        }

        static void Main(string[] args)
        {
            win = FindWindow("#NETCF_AGL_BASE_", "Volumex");
            if (win != IntPtr.Zero)
            {
                openVolume();
                return;
            }
            else
			{
                // Press VK_F7, then release it with KEYEVENTF_KEYUP so the key is not left held
                // down.
                keybd_event(0x76, 0, 0, IntPtr.Zero);
				keybd_event(0x76, 0, 0x0002, IntPtr.Zero);
			}
				
        }
    }
}
