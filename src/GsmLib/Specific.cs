/*
 * Customer-specific routines. One imports companies from a semicolon file named in [EVERWIN] FILE
 * into t_societes. The other sums t_journal quantities per reference into a CSV file. The import
 * opens the LibGSM connection itself because it uses Execute, while the summary relies on Read,
 * which opens and closes by itself.
 */
using System;
using System.Data;
using System.IO;
using System.Text;
using System.Windows.Forms;
using FendatraLib;

namespace GsmLib
{
    // Customer EVRAVIA / Tormedex
    public static class Specifique_EVRAVIA
    {
        public static bool CheckUserRights(string user, string prefix)
        {
            // A null user gives false, and an empty prefix lets any user through.
            return user != null && user.StartsWith(prefix);
        }

        // Adds the companies of EverWin's export file ("name;town" lines after a header line)
        // to t_societes, then renames the file so that it is read once
        public static void ImportEverWinEvravia(LibGSM gsm)
        {
            string file = CConfig.GetValue("EVERWIN", "FILE");
            // With no [EVERWIN] FILE key the name is null and File.Exists gives false, so nothing
            // happens; the connection must be open for Execute to write.
            if (!File.Exists(file) || gsm.Open() != 0)
                return;
            string[] lines = File.ReadAllLines(file, Encoding.UTF8);
            // Starts at 1 to skip the header line; lines with an empty first field are skipped,
            // and a line without ';' gets an empty town.
            for (int i = 1; i < lines.Length; i++)
            {
                string[] fields = lines[i].Split(';');
                if (fields[0].IsValidString())
                    gsm.Execute("INSERT INTO t_societes (nom, ville) VALUES (@p0, @p1)", fields[0].Trim(), fields.Length > 1 ? fields[1].Trim() : "");
            }
            gsm.Close();
            // The processed file gets a ".yyyyMMddHHmmss.done" suffix, so the next run finds no
            // file under the configured name.
            File.Move(file, file + DateTime.Now.ToString(".yyyyMMddHHmmss") + ".done");
        }
    }

    public class LogbookSynthesis_Specific
    {
        private LibGSM m_GSM = null;

        public void SetLibGSM(LibGSM gsm)
        {
            m_GSM = gsm;
        }

        // The logbook's movements summed by product, in SyntheseTormedex.csv beside GSM.ini
        public void SyntheseTormedex(bool show)
        {
            // Needs SetLibGSM first; Read opens and closes the connection itself.
            DataTable dt = m_GSM.Read("SELECT reference, SUM(quantite) FROM t_journal GROUP BY reference ORDER BY reference");
            StringBuilder sb = new StringBuilder("reference;quantite\r\n");
            foreach (DataRow row in dt.Rows)
                sb.Append(row[0] + ";" + row[1] + "\r\n");
            // Resolved against the current directory, and each run overwrites the file.
            string file = Path.GetFullPath("SyntheseTormedex.csv");
            File.WriteAllText(file, sb.ToString());
            if (show)
                MessageBox.Show(Local.Text("Synthèse écrite dans ", "Synthesis written to ") + file);
        }
    }
}
