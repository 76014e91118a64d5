// Stand-in for the maker's shared library (FendatraLib): a MySQL table copied to a CSV file.
using System;
using System.IO;
using System.Text;
using MySqlConnector;

namespace FendatraLib
{
    public static class FendatraSqlDump
    {
        private static string m_Error = null;

        public static string Error()
        {
            return m_Error;
        }

        // Writes <table>.csv in the folder dest, header and rows; ";NOSSL;" in the connection turns SSL off
        public static int CopyTableToCsv(string dest, string connection, string table)
        {
            try
            {
                MySqlConnectionStringBuilder csb = new MySqlConnectionStringBuilder(connection.Replace(";NOSSL;", ";"));
                if (connection.Contains(";NOSSL;"))
                    csb.SslMode = MySqlSslMode.None;
                using (MySqlConnection con = new MySqlConnection(csb.ConnectionString))
                {
                    con.Open();
                    MySqlCommand cmd = new MySqlCommand("SELECT * FROM `" + table.Replace("`", "") + "`", con);
                    using (MySqlDataReader reader = cmd.ExecuteReader())
                    {
                        StringBuilder sb = new StringBuilder();
                        string[] values = new string[reader.FieldCount];
                        for (int i = 0; i < values.Length; i++)
                            values[i] = Csv(reader.GetName(i));
                        sb.AppendLine(string.Join(";", values));
                        while (reader.Read())
                        {
                            for (int i = 0; i < values.Length; i++)
                                values[i] = Csv(Convert.ToString(reader.GetValue(i)));
                            sb.AppendLine(string.Join(";", values));
                        }
                        // A destination that names a file: its folder
                        string folder = Path.HasExtension(dest) ? Path.GetDirectoryName(Path.GetFullPath(dest)) : dest;
                        Directory.CreateDirectory(folder);
                        File.WriteAllText(Path.Combine(folder, table + ".csv"), sb.ToString(), Encoding.UTF8);
                    }
                }
                m_Error = null;
                return 0;
            }
            catch (Exception ex)
            {
                m_Error = table + ": " + ex.Message;
                return 1;
            }
        }

        private static string Csv(string value)
        {
            if (value.IndexOfAny(new char[] { ';', '"', '\r', '\n' }) < 0)
                return value;
            return "\"" + value.Replace("\"", "\"\"") + "\"";
        }
    }
}
