/*
 * A multistock.ini lists two stocks: this test folder and a Sud folder with its own GSM.ini. The
 * tests pick a stock in comboBoxBase and check that GSM.exe was started for the other one, seen by
 * its LastBackup.txt changing or through /proc.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

public class MultiStockTests : GsmTest
{
    private readonly string m_Other;

    public MultiStockTests()
    {
        m_Other = Path.Combine(m_Folder, "Sud");
        Directory.CreateDirectory(m_Other);
        File.WriteAllLines(Path.Combine(m_Other, "GSM.ini"), new[] { "[GSM]", "OUTILS=1" });
        File.WriteAllText(Path.Combine(m_Other, "LastBackup.txt"), "1");
        // Each section gives the Text shown in the combo, then the stock's folder on a line of its
        // own.
        File.WriteAllText("multistock.ini", "[Stock01]\r\nText=11 Nord\r\n" + m_Folder + "\r\n[Stock02]\r\nText=12 Sud\r\n" + m_Other + "\r\n");
    }

    // The other stock's program has run its daily start
    private void OtherStockStarted()
    {
        // The constructor wrote 1 there, so any other value shows that the daily start ran in that
        // folder.
        WaitFor(() => File.ReadAllText(Path.Combine(m_Other, "LastBackup.txt")) != "1");
    }

    private static void Enter(ComboBox combo, string text)
    {
        combo.Text = text;
        // OnKeyUp is protected, so the Return key is raised by reflection after the text is set.
        typeof(Control).GetMethod("OnKeyUp", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(combo, new object[] { new KeyEventArgs(Keys.Return) });
    }

    [Fact]
    public void ComboListsTheStocksAndChoosingAnotherStartsItThere()
    {
        Ini("MULTISTOCKS=1");
        Start(form =>
        {
            ComboBox combo = Find<ComboBox>(form, "comboBoxBase");
            Assert.Equal(new object[] { "11 Nord", "12 Sud" }, combo.Items.Cast<object>());
            Assert.Equal("11 Nord", combo.Text);
            combo.SelectedIndex = 1;
        });
        OtherStockStarted();
    }

    [Fact]
    public void NumberTypedOnTheFrenchKeyboardFindsItsStock()
    {
        Ini("MULTISTOCKS=1");
        Start(form =>
        {
            ComboBox combo = Find<ComboBox>(form, "comboBoxBase");
            combo.SelectedIndex = -1; // as Windows leaves it once a text of no stock is typed
            // No stock has the number 9, so the "Inconnu" box is expected.
            Enter(combo, "9");
            Assert.Equal("Inconnu", m_Messages.Last());
            // On a French keyboard the unshifted 1 and 2 keys type & and é, so "&é" stands for 12,
            // the Sud stock.
            Enter(combo, "&é");
        });
        OtherStockStarted();
    }

    [Fact]
    public void OblazaBadgeStartsItsStockWithTheBadge()
    {
        Ini("MULTISTOCKS=1", "OEM=OBLAZA", "[OBLAZA]", "B7=12 Sud");
        Start(form => Enter(Find<ComboBox>(form, "comboBoxBase"), "B7"));
        // The section added after [GSM] maps badge B7 to the stock text 12 Sud, and the started
        // command line is expected to end with the badge.
        Assert.Equal("Badge: B7 Cible: 12 Sud", m_Messages.Last());
        OtherStockStarted();
        Assert.Contains(StartedPrograms().Values, line => line.Trim().EndsWith("GSM.exe B7"));
    }

    [Fact]
    public void RestartStartsANewInstance()
    {
        Ini();
        // Yes goes to the first dialog opened, here the one the logo button brings up.
        m_Dialogs.Enqueue(Yes);
        Start(form => Find<Button>(form, "buttonLogoFendatra").PerformClick());
        WaitFor(() => StartedPrograms().Count > 0);
    }

    [Fact]
    public void HelpButtonShowsTheHelpWindow()
    {
        Ini();
        Start(form =>
        {
            Find<Button>(form, "buttonHelp").PerformClick();
            Form help = OpenForm<Form>("GsmHelp");
            Assert.Contains("GSM version 5.0", help.Controls.OfType<Label>().Single().Text);
            Assert.Contains(Path.Combine(m_Folder, "GSM.ini"), help.Controls.OfType<Label>().Single().Text);
        });
    }

    [Fact]
    public void OutsideProgramsAreStartedWithTheirArguments()
    {
        Ini("WEBSERVER=1", "MULTISTOCKS=1", "OEM=Obdero");
        // The one stock here is the Sud folder, and its text carries the number 42, which the
        // expected arguments end with as "!42".
        File.WriteAllText("multistock.ini", "[Stock01]\r\nText=Alerte sur l'affaire 42\r\n" + m_Other + "\r\n");
        Start(form => Find<ComboBox>(form, "comboBoxBase").SelectedIndex = 0);
        WaitFor(() => File.Exists("FendatraWebServer.started.txt") && File.Exists("Obdero.started.txt"));
        WaitFor(() => File.ReadAllText("Obdero.started.txt").Trim().EndsWith("!42"));
    }
}
