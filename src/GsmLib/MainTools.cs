using System;
using System.Data;
using System.IO;
using System.Windows.Forms;
using FendatraLib;

namespace GsmLib
{
    public static class MainTools
    {
        public static bool ConfirmBackUp(Form form)
        {
            return Local.MyQuestion(form, Local.Text("Sauvegarder la base maintenant ?", "Back up the base now?"), true);
        }

        // Welcome naming the user and the number of products of the base
        public static void WelcomeMessage(LibGSM gsm, Form form)
        {
            DataTable dt = gsm.Read("SELECT COUNT(*) FROM t_produits");
            string count = dt.Rows.Count > 0 ? Convert.ToString(dt.Rows[0][0]) : "0";
            MessageBox.Show(form, Local.Text("Bienvenue " + CConfig.LoginUser + " : " + count + " produits dans la base",
                "Welcome " + CConfig.LoginUser + ": " + count + " products in the base"));
        }

        // Tells the rentals past their end and not returned
        public static void MivivanRentals()
        {
            UC_Rental.ShowRentals("fin < @p0", "Locations en retard :", "Late rentals:");
        }

        // The program's name kept in the base (t_config REMOTE/PROGRAM)
        public static void RemoteSettings(LibGSM gsm)
        {
            DataTable dt = gsm.Read("SELECT valeur FROM t_config WHERE section = @p0 AND cle = @p1", "REMOTE", "PROGRAM");
            if (dt.Rows.Count > 0)
                CConfig.Program = Convert.ToString(dt.Rows[0][0]);
        }

        // Digits typed without Shift on a French keyboard
        public static string NumKeys(string text)
        {
            const string azerty = "&é\"'(-è_çà";
            char[] chars = text.ToCharArray();
            for (int i = 0; i < chars.Length; i++)
            {
                int n = azerty.IndexOf(chars[i]);
                if (n >= 0)
                    chars[i] = "1234567890"[n];
            }
            return new string(chars);
        }

        // The stock of a badge: [OBLAZA] badge=stock
        public static string OBLAZAGetStockFromBadge(string badge)
        {
            return CConfig.GetValue("OBLAZA", badge);
        }

        // Tells the rows, one a line, when there are some
        public static void ShowRows(string title, DataTable dt)
        {
            if (dt.Rows.Count == 0)
                return;
            string str = title;
            foreach (DataRow row in dt.Rows)
                str += "\r\n" + string.Join(" ", row.ItemArray);
            MessageBox.Show(str);
        }
    }

    public static class UC_ToolsDB
    {
        // Deletes the conflicted copies that Dropbox leaves in the folder
        public static void RemoveDropBoxErrors(Form form, string path)
        {
            foreach (string file in Directory.GetFiles(path))
            {
                string name = Path.GetFileName(file);
                if (name.Contains("conflicted copy") || name.Contains("copie en conflit"))
                    File.Delete(file);
            }
        }

        // Copies GSM.mdb to the destination folder, 0 when done
        public static int DistantFileBackup(string dest)
        {
            try
            {
                File.Copy("GSM.mdb", Path.Combine(dest, "GSM.mdb"), true);
                return 0;
            }
            catch (Exception)
            {
                return 1;
            }
        }
    }
}
