// Stand-in for the outside programs that GSM launches (FendatraWebServer.exe, Obdero.exe):
// it only records, in <name>.started.txt of its current folder, that it was started and with what.
using System;
using System.IO;

namespace OutsideProgram
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            string name = Path.GetFileNameWithoutExtension(Environment.GetCommandLineArgs()[0]);
            File.AppendAllText(name + ".started.txt", DateTime.Now.ToString("s") + " " + string.Join(" ", args) + Environment.NewLine);
        }
    }
}
