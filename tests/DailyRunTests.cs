/*
 * The number in LastBackup.txt picks the kind of daily start: the tests delete it, set it to -1,
 * or keep the 1 the base class writes, and check what each start leaves in files, colours, the
 * base and the dialog texts.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using FendatraLib;
using GsmLib;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using Xunit;

public class DailyRunTests : GsmTest
{
    [Fact]
    public void FirstRunTakesTheFirstColoursAndTellsTheShortcutAtClosing()
    {
        File.Delete("LastBackup.txt");
        Ini("OUTILS=1");
        Start();
        // A missing file is treated as a first run, which is expected to write -1.
        Assert.Equal("-1", File.ReadAllText("LastBackup.txt"));
        Assert.Equal(System.Drawing.Color.FromArgb(0x1F, 0x3A, 0x5F), CConfig.DesignColorPanel);
        Assert.Contains("raccourci", m_Messages.Last());

        // A user without the tools tab (bit 4) takes them too
        CTab.m_Tabs.Clear();
        File.Delete("LastBackup.txt");
        string[] args = Environment.GetCommandLineArgs();
        // The window runs in this process, so its command line is the test host's, and its first
        // two arguments become this login; rights 32 is 1 << 5, which leaves bit 4 (16) clear.
        File.WriteAllText("login", args[1] + ";" + args[2] + ";32");
        Ini("LOGIN=1", "FASTLOGIN=1", "PRODUITS=1", "OUTILS=1");
        Start();
        Assert.Null(CTab.GetTab("Outils"));
        Assert.Equal(System.Drawing.Color.FromArgb(0x1F, 0x3A, 0x5F), CConfig.DesignColorPanel);
    }

    [Fact]
    public void SecondRunShowsTheHelpThenCountsHalfDays()
    {
        File.WriteAllText("LastBackup.txt", "-1");
        Ini();
        Start(form => Assert.NotNull(OpenForm<Form>("GsmHelp")));
        // The count is two a day, the second after noon: day 40 at 15:00 gives 40 × 2 + 1 = 81,
        // while at 12:30 it gives 80, since hour 12 is not above 12.
        int halfDay = DateTime.Now.DayOfYear * 2 + (DateTime.Now.Hour > 12 ? 1 : 0);
        Assert.Equal(halfDay.ToString(), File.ReadAllText("LastBackup.txt"));
    }

    [Fact]
    public void LaterRunCopiesTheTablesExportsExcelTellsAlarmsAndRemovesConflictedCopies()
    {
        Ini("PRODUITS=1", "OUTILS=1", "ALARMS=1", "SAUVEGARDE=save;save/stock.xls");
        Sql("INSERT INTO t_produits (reference, quantite, minimum) VALUES ('A1', 5, 10), ('B2', 50, 10)");
        File.WriteAllText("a (conflicted copy).txt", "");
        Directory.CreateDirectory("TEMP");
        File.WriteAllText("TEMP/b (copie en conflit).txt", "");
        File.WriteAllText("kept.txt", "");
        Start();

        Assert.Equal(8, Directory.GetFiles("save", "*.csv").Length);
        // The null designation and fournisseur are expected as empty fields between semicolons.
        Assert.Equal(new[] { "reference;designation;fournisseur;quantite;minimum", "A1;;;5;10", "B2;;;50;10" }, File.ReadAllLines("save/t_produits.csv"));
        using (FileStream fs = File.OpenRead("save/stock.xls"))
        {
            ISheet sheet = new HSSFWorkbook(fs).GetSheetAt(0);
            // Row 0 holds the header and row 1 holds A1, so row 2 is B2, with its quantity in cell
            // 3.
            Assert.Equal("B2", sheet.GetRow(2).GetCell(0).StringCellValue);
            Assert.Equal(50, sheet.GetRow(2).GetCell(3).NumericCellValue);
        }
        Assert.Contains(m_Messages, m => m.Contains("Sauvegarder"));
        // Only A1 has a quantity (5) below its minimum (10), so the one alarm names it alone.
        string alarm = m_Messages.Single(m => m.Contains("minimum"));
        Assert.Contains("A1", alarm);
        Assert.DoesNotContain("B2", alarm);
        Assert.False(File.Exists("a (conflicted copy).txt") || File.Exists("TEMP/b (copie en conflit).txt"));
        Assert.True(File.Exists("kept.txt"));
    }

    [Fact]
    public void AccessBaseGetsDatedCopiesAndCopiesToEachDestinationWithRetryOnError()
    {
        // This GSM.ini is written without Ini, so it has no CONNECTION line and the GSM.mdb base
        // is the one saved; the dist folder exists and missing does not.
        File.WriteAllLines("GSM.ini", new[] { "[GSM]", "SAUVEGARDE=dist;missing" });
        File.WriteAllText("GSM.mdb", "base");
        Directory.CreateDirectory("dist");
        m_Dialogs.Enqueue(Yes);
        m_Dialogs.Enqueue(Yes);
        Assert.EndsWith(" sauvegardé", Start().Text);
        Assert.Single(Directory.GetFiles("Backup", "GSM_*.mdb"));
        Assert.Equal("base", File.ReadAllText("dist/GSM.mdb"));
        Assert.Contains(m_Messages, m => m.Contains("Erreurs pendant la sauvegarde vers missing"));
        Assert.Equal("Nouvel essai", m_Messages.Last());
    }
}
