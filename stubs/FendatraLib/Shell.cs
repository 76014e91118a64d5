// Stand-in for the maker's shared library (FendatraLib): the window shell, tabs and their buttons.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace FendatraLib
{
    // Base of the main window
    public class F_Mother : Form
    {
    }

    // Base of every tab control
    public class UC_Mother : UserControl
    {
        // Shows the control filling the panel
        public virtual void RefreshAll(Panel panel)
        {
            if (!panel.Controls.Contains(this))
            {
                panel.Controls.Clear();
                Dock = DockStyle.Fill;
                panel.Controls.Add(this);
            }
        }

        public void MyClose(Form form)
        {
            form.Close();
        }

        // Starts the update program, then closes
        public void MyClose(string toExe, Form form)
        {
            if (toExe.IsValidString())
                Tools.Launcher(toExe, false);
            MyClose(form);
        }
    }

    // A tab: its control, its page and its button
    public class CTab
    {
        public static List<CTab> m_Tabs = new List<CTab>();
        public string Name;
        public UC_Mother UC;
        public TabPage Page;
        public CButton Button;

        public static void CreateTab(Panel panel, bool show, string name, UC_Mother uc, string text)
        {
            if (!show)
                return;
            CTab tab = new CTab();
            tab.Name = name;
            tab.UC = uc;
            tab.Page = new TabPage(text);
            tab.Button = new CButton(tab);
            tab.Button.Text = text;
            CButton.SetButtonStyle(tab.Button, name);
            m_Tabs.Add(tab);
        }

        public static CTab GetTab(string name)
        {
            return m_Tabs.Find(t => t.Name == name);
        }

        public static CTab GetFirstTab()
        {
            return m_Tabs.Count > 0 ? m_Tabs[0] : null;
        }
    }

    // Flat button of the side panel; a tab's button opens its tab
    public class CButton : Button
    {
        private static Color m_Fore = Color.Black;
        private CTab m_Tab;
        private Action<UC_Mother, string> m_Handler;

        public CButton(CTab tab)
        {
            m_Tab = tab;
            Dock = DockStyle.Top;
            Height = 44;
            TextAlign = ContentAlignment.MiddleLeft;
        }

        public static void SetColors(bool dark)
        {
            m_Fore = dark ? Color.White : Color.Black;
        }

        public static void SetButtonStyle(Button button, string name)
        {
            button.AccessibleName = name;
            button.FlatStyle = FlatStyle.Flat;
            button.FlatAppearance.BorderSize = 0;
            button.ForeColor = m_Fore;
        }

        public void SetDelegate(Action<UC_Mother, string> handler)
        {
            m_Handler = handler;
        }

        protected override void OnClick(EventArgs e)
        {
            base.OnClick(e);
            m_Handler?.Invoke(m_Tab.UC, Text.Trim());
            Persistant2.Set("TabPosition.txt", m_Tab.Name);
        }
    }
}
