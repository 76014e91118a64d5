/*
 * Gives every test a fresh temp folder as current directory and a recreated gsm_test MySQL base,
 * which Ini and Sql then fill. Start runs the window on its own STA thread, with a timer there
 * that answers modal dialogs. Dispose kills the GSM.exe processes of the output folder and removes
 * the test folder.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using FendatraLib;
using GSM;
using MySqlConnector;
using Xunit;

// Starts MainForm5 as Program does, in a folder of its own with its GSM.ini and a new test base,
// and answers its modal dialogs: m_Dialogs in turn, else No; m_Messages keeps their texts.
public abstract class GsmTest : IDisposable
{
    protected const string CONNECTION = "Server=127.0.0.1;Port=3306;Database=gsm_test;User ID=gsm;Password=gsm";
    protected readonly string m_Folder = Path.Combine(Path.GetTempPath(), "gsmtest" + Guid.NewGuid().ToString("N"));
    protected readonly List<string> m_Messages = new List<string>();
    protected readonly Queue<Action<Form>> m_Dialogs = new Queue<Action<Form>>();
    private readonly HashSet<Form> m_Answered = new HashSet<Form>();
    /// <summary>
    /// Field initializers run before the constructor body, so this keeps the folder from before the
    /// change.
    /// </summary>
    private readonly string m_OldFolder = Environment.CurrentDirectory;
    /// <summary>
    /// Set on the window's thread and read after Join, where Start rethrows it wrapped.
    /// </summary>
    private Exception m_Error = null;

    protected GsmTest()
    {
        Directory.CreateDirectory(m_Folder);
        Environment.CurrentDirectory = m_Folder;
        // The tab list is static and outlives each window, so every test starts without tabs.
        CTab.m_Tabs.Clear();
        File.WriteAllText("LastBackup.txt", "1");
        string schema = File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "GsmLib", "GSM.sql"));
        // An empty name turns Database=gsm_test into Database=, so this connection opens with no
        // base while it drops and recreates gsm_test; the schema then runs after USE.
        Sql("DROP DATABASE IF EXISTS gsm_test; CREATE DATABASE gsm_test; USE gsm_test; " + schema, "");
    }

    protected static DataTable Sql(string sql, string database = "gsm_test")
    {
        using (MySqlConnection con = new MySqlConnection(CONNECTION.Replace("gsm_test", database)))
        {
            con.Open();
            DataTable dt = new DataTable();
            using (MySqlDataReader reader = new MySqlCommand(sql, con).ExecuteReader())
                dt.Load(reader);
            return dt;
        }
    }

    protected static void Ini(params string[] lines)
    {
        // Each call rewrites the whole file; a line such as "[UPDATE]" opens a new section, so any
        // keys after it leave [GSM].
        File.WriteAllLines("GSM.ini", new string[] { "[GSM]", "CONNECTION=" + CONNECTION }.Concat(lines));
    }

    protected static T Find<T>(Control parent, string name) where T : Control
    {
        return (T)parent.Controls.Find(name, true).Single();
    }

    protected static T OpenForm<T>(string name = null) where T : Form
    {
        return Application.OpenForms.OfType<T>().FirstOrDefault(f => name == null || f.Name == name);
    }

    // The window from its constructor to its end; act runs once it is shown, then the window closes
    protected MainForm5 Start(Action<MainForm5> act = null)
    {
        MainForm5 form = null;
        Thread thread = new Thread(() =>
        {
            // A Windows Forms timer ticks through this thread's message loop, which also runs
            // inside each modal dialog, so dialogs opened from the constructor are answered too.
            System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer();
            timer.Interval = 100;
            timer.Tick += AnswerDialogs;
            timer.Start();
            Application.ThreadException += (sender, e) => m_Error = e.Exception;
            try
            {
                form = new MainForm5();
                form.Shown += (sender, e) =>
                {
                    try
                    {
                        act?.Invoke(form);
                    }
                    catch (Exception ex)
                    {
                        m_Error = ex;
                    }
                    if (!form.IsDisposed)
                        form.Close();
                };
                // The constructor can dispose the window, as a cancelled login does, and then the
                // message loop is skipped.
                if (!form.IsDisposed)
                    Application.Run(form);
            }
            catch (Exception ex)
            {
                m_Error = ex;
            }
            timer.Dispose();
        });
        thread.SetApartmentState(ApartmentState.STA);
        thread.Start();
        Assert.True(thread.Join(120000), "the window did not end");
        if (m_Error != null)
            throw new Exception("in the window", m_Error);
        return form;
    }

    private void AnswerDialogs(object sender, EventArgs e)
    {
        // The loop works on a copy of the list, since answering closes forms while it runs.
        foreach (Form form in Application.OpenForms.Cast<Form>().ToList())
        {
            // A dialog is seen again on each tick while it stays open, so the set gives each one a
            // single answer and a single text.
            if (!form.Modal || !m_Answered.Add(form))
                continue;
            FieldInfo field = form.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
            // If the form's type has a private msgbox_text field, its value is taken; otherwise
            // the caption is.
            m_Messages.Add(field != null ? (string)field.GetValue(form) : form.Text);
            if (m_Dialogs.Count > 0)
                m_Dialogs.Dequeue()(form);
            else
                form.DialogResult = DialogResult.No;
        }
    }

    protected static void Yes(Form form)
    {
        form.DialogResult = DialogResult.Yes;
    }

    // The command lines of the instances of GSM.exe that the tests started, by process
    protected static Dictionary<int, string> StartedPrograms()
    {
        Dictionary<int, string> programs = new Dictionary<int, string>();
        foreach (string dir in Directory.GetDirectories("/proc"))
        {
            int pid;
            try
            {
                string line = File.ReadAllText(dir + "/cmdline").Replace('\0', ' ');
                // /proc/<pid>/cmdline holds the arguments split by NUL. Folders whose name is not
                // a number are skipped, and processes that end mid-scan throw and are passed over.
                if (int.TryParse(Path.GetFileName(dir), out pid) && line.Contains(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "GSM.exe")))
                    programs[pid] = line;
            }
            catch (Exception)
            {
            }
        }
        return programs;
    }

    protected static void WaitFor(Func<bool> condition)
    {
        // The condition is checked up to 300 times, 100 ms apart, about 30 seconds in all, and
        // then one last check decides.
        for (int i = 0; i < 300 && !condition(); i++)
            Thread.Sleep(100);
        Assert.True(condition(), "waited in vain");
    }

    public void Dispose()
    {
        foreach (int pid in StartedPrograms().Keys)
        {
            System.Diagnostics.Process program = System.Diagnostics.Process.GetProcessById(pid);
            program.Kill();
            program.WaitForExit(5000);
        }
        // The current directory is left before the folder is removed, and a failed removal is
        // ignored.
        Environment.CurrentDirectory = m_OldFolder;
        try
        {
            Directory.Delete(m_Folder, true);
        }
        catch (Exception)
        {
        }
    }
}
