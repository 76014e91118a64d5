/*
 * Builds and shows a small window with the version and the full path of GSM.ini in the current
 * directory, titled and worded in French or English by the flag and coloured by the two colours
 * given.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace GsmLib
{
    public static class GsmHelp
    {
        // The help window in the given colours and language
        public static void Show(Color window, Color button, bool french)
        {
            Form form = new Form();
            form.Name = "GsmHelp";
            form.Text = french ? "Aide GSM" : "SIM help";
            form.BackColor = window;
            form.ClientSize = new Size(420, 140);
            form.StartPosition = FormStartPosition.CenterScreen;
            Label label = new Label();
            label.Dock = DockStyle.Fill;
            label.Padding = new Padding(10);
            // The path is built from the current directory, not from the executable's folder, so
            // it is right only when the program runs from where GSM.ini is.
            string ini = Path.Combine(Environment.CurrentDirectory, "GSM.ini");
            label.Text = french ? "GSM version " + CConfig.VERSION + "\r\nParamètres : " + ini
                : "SIM version " + CConfig.VERSION + "\r\nSettings: " + ini;
            Button ok = new Button();
            ok.Text = "OK";
            ok.BackColor = button;
            ok.Dock = DockStyle.Bottom;
            ok.Click += (sender, e) => form.Close();
            form.Controls.Add(label);
            form.Controls.Add(ok);
            // Show is not modal, so the call returns at once and each call opens another window;
            // the OK button closes it.
            form.Show();
        }
    }
}
