using System;
using System.Windows.Forms;

namespace GSM
{
    public static class Program
    {
        [STAThread]
        public static void Main()
        {
            Application.EnableVisualStyles();
            MainForm5 form = new MainForm5();
            // The constructor closes the form when the login is cancelled
            if (!form.IsDisposed)
                Application.Run(form);
        }
    }
}
