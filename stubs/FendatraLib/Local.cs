// Stand-in for the maker's shared library (FendatraLib): French or English texts and messages.
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;

namespace FendatraLib
{
    public static class Local
    {
        private static int m_Local = 0;
        private static Dictionary<int, string> m_Texts = null;

        // 0 French, 1 English
        public static void SetLocal(int local)
        {
            m_Local = local;
            m_Texts = null;
        }

        // Message n of messages.txt, one "n=text" a line
        public static string Text(int n)
        {
            if (m_Texts == null)
            {
                m_Texts = new Dictionary<int, string>();
                if (File.Exists("messages.txt"))
                    foreach (string line in File.ReadAllLines("messages.txt"))
                    {
                        int pos = line.IndexOf('=');
                        int num;
                        if (pos > 0 && int.TryParse(line.Substring(0, pos), out num))
                            m_Texts[num] = line.Substring(pos + 1);
                    }
            }
            string str;
            return m_Texts.TryGetValue(n, out str) ? str : "";
        }

        public static string Text(string fr, string en)
        {
            return IsFrench() ? fr : en;
        }

        public static string Msg(string fr, int n)
        {
            return IsFrench() ? fr : Text(n);
        }

        public static void MsgBox(string fr, string en)
        {
            MessageBox.Show(Text(fr, en));
        }

        public static bool MyQuestion(Form form, string text, bool yes)
        {
            MessageBoxDefaultButton def = yes ? MessageBoxDefaultButton.Button1 : MessageBoxDefaultButton.Button2;
            return MessageBox.Show(form, text, form.Text, MessageBoxButtons.YesNo, MessageBoxIcon.Question, def) == DialogResult.Yes;
        }

        public static bool IsFrench()
        {
            return m_Local == 0;
        }

        public static bool French()
        {
            return IsFrench();
        }
    }
}
