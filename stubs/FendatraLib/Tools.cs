// Stand-in for the maker's shared library (FendatraLib): small tools of files, processes and design.
using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace FendatraLib
{
    public static class Tools
    {
        public static bool TestBit(int value, int bit)
        {
            return (value & (1 << bit)) != 0;
        }

        public static bool ControlKeyPressed()
        {
            return (Control.ModifierKeys & Keys.Control) != 0;
        }

        // Starts a program of the install folder, or as given when install is false
        public static void Launcher(string exe, bool install)
        {
            Start(install ? Path.Combine(FendatraProcess.InstallFolder(), exe) : exe, "");
        }

        public static void Launcher(string exe, string args)
        {
            Start(Path.Combine(FendatraProcess.InstallFolder(), exe), args);
        }

        private static void Start(string path, string args)
        {
            ProcessStartInfo psi = new ProcessStartInfo(path, args);
            psi.UseShellExecute = false;
            Process.Start(psi);
        }
    }

    public static class FendatraProcess
    {
        public static string InstallFolder()
        {
            return Path.GetDirectoryName(typeof(FendatraProcess).Assembly.Location);
        }

        // Starts a new instance of the program, this one ends
        public static void Suicide(Form form)
        {
            Tools.Launcher(Path.GetFileName(typeof(FendatraProcess).Assembly.Location), true);
            Application.Exit();
        }
    }

    // One value kept in a small file of the current folder
    public static class Persistant2
    {
        public static string Get(string file)
        {
            return File.Exists(file) ? File.ReadAllText(file).Trim() : null;
        }

        public static int GetInt(string file)
        {
            int n;
            return int.TryParse(Get(file), out n) ? n : 0;
        }

        public static void Set(string file, string value)
        {
            File.WriteAllText(file, value);
        }
    }

    public static class CLog
    {
        public static void Trace(string str)
        {
            File.AppendAllText("trace.txt", DateTime.Now.ToString("s") + " " + str + Environment.NewLine);
        }
    }

    public static class FendatraFile
    {
        public static string GetTempName(string prefix)
        {
            return Path.Combine(Path.GetTempPath(), prefix + Guid.NewGuid().ToString("N") + ".tmp");
        }
    }

    // Dated copies of a file in the Backup folder
    public static class FendatraBackup
    {
        public static void MakeCopies(string file)
        {
            if (!File.Exists(file))
                return;
            Directory.CreateDirectory("Backup");
            string name = Path.GetFileNameWithoutExtension(file) + DateTime.Now.ToString("_yyyyMMdd_HHmm") + Path.GetExtension(file);
            File.Copy(file, Path.Combine("Backup", name), true);
        }
    }

    public static class FendatraDesign
    {
        public static ToolTip MyToolTip()
        {
            return new ToolTip();
        }

        public static bool IsDarkColor2(Color color)
        {
            return color.GetBrightness() < 0.5;
        }

        public static void ChangePanelColor(Panel panel, Color color)
        {
            panel.BackColor = color;
            foreach (Control ctl in panel.Controls)
                if (ctl is Button)
                    ctl.BackColor = color;
        }

        public static void ResetAllControlsForeColor(Control parent)
        {
            Color fore = IsDarkColor2(parent.BackColor) ? Color.White : Color.Black;
            foreach (Control ctl in parent.Controls)
                ctl.ForeColor = fore;
        }

        public static Image InvertImageColor(Image image)
        {
            if (image == null)
                return null;
            Bitmap bmp = new Bitmap(image);
            for (int x = 0; x < bmp.Width; x++)
                for (int y = 0; y < bmp.Height; y++)
                {
                    Color c = bmp.GetPixel(x, y);
                    bmp.SetPixel(x, y, Color.FromArgb(c.A, 255 - c.R, 255 - c.G, 255 - c.B));
                }
            return bmp;
        }
    }

    public static class StringExtensions
    {
        public static bool IsValidString(this string str)
        {
            return !string.IsNullOrWhiteSpace(str);
        }
    }
}
