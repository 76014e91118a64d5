// Stand-in for the maker's shared library (FendatraLib): the stocks of multistock.ini and their start.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;

namespace FendatraLib
{
    public class CStarter
    {
        private static Dictionary<string, CStarter> m_Params = new Dictionary<string, CStarter>(StringComparer.OrdinalIgnoreCase);
        public string ButtonText = null;
        public string Directory = null;

        // Reads the sections: Text=button text, and a bare line: the stock's folder
        public static int Open(string file)
        {
            m_Params.Clear();
            if (!File.Exists(file))
                return 1;
            CStarter current = null;
            foreach (string str in File.ReadAllLines(file))
            {
                string line = str.Trim();
                if (line.StartsWith("[") && line.EndsWith("]"))
                {
                    current = new CStarter();
                    m_Params[line.Substring(1, line.Length - 2)] = current;
                }
                else if (current != null && line.StartsWith("Text=", StringComparison.OrdinalIgnoreCase))
                    current.ButtonText = line.Substring(5);
                else if (current != null && line.Length > 0)
                    current.Directory = line;
            }
            return 0;
        }

        public static CStarter GetParam(string section)
        {
            CStarter starter;
            return m_Params.TryGetValue(section, out starter) ? starter : new CStarter();
        }

        // Starts this program in the stock's folder, the badge as argument
        public int Launch(string badge = null)
        {
            if (!System.IO.Directory.Exists(Directory))
                return 1;
            ProcessStartInfo psi = new ProcessStartInfo(typeof(CStarter).Assembly.Location, badge ?? "");
            psi.WorkingDirectory = Directory;
            psi.UseShellExecute = false;
            Process.Start(psi);
            return 0;
        }
    }
}
