// Stand-in for the maker's shared library (FendatraLib): the users of the file "login",
// one "user;password;rights" a line (one bit a right), and the login dialog.
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace FendatraLib
{
    public class CManager
    {
        private const string LOGIN_FILE = "login";
        private string m_User = null;
        private string m_Password = null;
        private string m_NewPassword = null;
        private int m_Rights = 0;
        private Color m_ColorWindow = SystemColors.Control;
        private Color m_ColorButton = SystemColors.Control;
        // Title, user, password, OK, Cancel, new password
        private string[] m_Texts = { "Connexion", "Utilisateur", "Mot de passe", "Valider", "Annuler", "Nouveau mot de passe" };
        // Confirmation, passwords differ, password changed
        private string[] m_Changing = { "Confirmation", "Les mots de passe sont différents", "Mot de passe changé" };

        public string GetUser()
        {
            return m_User ?? Environment.UserName;
        }

        public void SetUser(string user)
        {
            m_User = user;
        }

        public void SetPassword(string password)
        {
            m_Password = password;
        }

        public int GetRights()
        {
            return m_Rights;
        }

        public void SetColors(Color window, Color button)
        {
            m_ColorWindow = window;
            m_ColorButton = button;
        }

        public void Set(string title, string user, string password, string ok, string cancel, string newPassword)
        {
            m_Texts = new string[] { title, user, password, ok, cancel, newPassword };
        }

        public void SetChanging(string confirm, string differ, string changed)
        {
            m_Changing = new string[] { confirm, differ, changed };
        }

        // True when the file holds the user and the password; a new password is then written
        public bool CheckPassword()
        {
            if (!File.Exists(LOGIN_FILE))
                return false;
            string[] lines = File.ReadAllLines(LOGIN_FILE);
            for (int i = 0; i < lines.Length; i++)
            {
                string[] fields = lines[i].Split(';');
                if (fields.Length < 3 || fields[0] != GetUser() || fields[1] != (m_Password ?? ""))
                    continue;
                int.TryParse(fields[2], out m_Rights);
                if (m_NewPassword.IsValidString())
                {
                    lines[i] = fields[0] + ";" + m_NewPassword + ";" + fields[2];
                    File.WriteAllLines(LOGIN_FILE, lines);
                    m_Password = m_NewPassword;
                    m_NewPassword = null;
                    MessageBox.Show(m_Changing[2]);
                }
                return true;
            }
            return false;
        }

        // Modal login dialog, 1 when cancelled
        public int ShowLogin()
        {
            while (true)
            {
                Form form = new Form();
                form.Text = m_Texts[0];
                form.BackColor = m_ColorWindow;
                form.FormBorderStyle = FormBorderStyle.FixedDialog;
                form.StartPosition = FormStartPosition.CenterScreen;
                form.ClientSize = new Size(340, 175);
                TextBox user = AddField(form, "textBoxUser", m_Texts[1], 10, false);
                TextBox password = AddField(form, "textBoxPassword", m_Texts[2], 40, true);
                TextBox newPassword = AddField(form, "textBoxNewPassword", m_Texts[5], 70, true);
                TextBox confirm = AddField(form, "textBoxConfirm", m_Changing[0], 100, true);
                user.Text = GetUser();
                form.AcceptButton = AddButton(form, "buttonOK", m_Texts[3], 150, DialogResult.OK);
                form.CancelButton = AddButton(form, "buttonCancel", m_Texts[4], 245, DialogResult.Cancel);
                if (form.ShowDialog() != DialogResult.OK)
                    return 1;
                m_User = user.Text;
                m_Password = password.Text;
                m_NewPassword = newPassword.Text;
                if (newPassword.Text == confirm.Text)
                    return 0;
                MessageBox.Show(m_Changing[1]);
            }
        }

        private static TextBox AddField(Form form, string name, string text, int y, bool hidden)
        {
            Label label = new Label();
            label.Text = text;
            label.Location = new Point(10, y + 3);
            label.Width = 150;
            TextBox box = new TextBox();
            box.Name = name;
            box.Location = new Point(170, y);
            box.Width = 160;
            box.UseSystemPasswordChar = hidden;
            form.Controls.Add(label);
            form.Controls.Add(box);
            return box;
        }

        private Button AddButton(Form form, string name, string text, int x, DialogResult result)
        {
            Button button = new Button();
            button.Name = name;
            button.Text = text;
            button.BackColor = m_ColorButton;
            button.Location = new Point(x, 135);
            button.Width = 85;
            button.DialogResult = result;
            form.Controls.Add(button);
            return button;
        }
    }
}
