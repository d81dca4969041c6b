using System;
using System.Windows.Forms;

namespace Volumex
{
    static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [MTAThread]
        static void Main()
        {
            // The process lives only as long as this form's message loop.
            Application.Run(new Launch());
        }
    }
}
