/*
 * Each test picks a customer through OEM or another GSM.ini key, runs the window with no act or a
 * short one, and checks the dialog texts in m_Messages, files in the test folder or rows in the
 * base.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Xunit;

public class CustomerTests : GsmTest
{
    [Fact]
    public void GsmPowerWelcomesAndItsCloseStartsTheUpdate()
    {
        // The update program lies in the test's output folder and records its start in
        // FendatraWebServer.started.txt of its current folder; the test waits for that file in the
        // test folder.
        string update = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "FendatraWebServer.exe");
        Ini("OEM=GsmPower", "PRODUITS=1", "[UPDATE]", "PATHEXE=" + update);
        Sql("INSERT INTO t_produits (reference) VALUES ('A1'), ('B2')");
        Start(form => Find<Button>(form, "buttonClose").PerformClick());
        Assert.Equal("Bienvenue " + Environment.MachineName + " : 2 produits dans la base", m_Messages[0]);
        WaitFor(() => File.Exists("FendatraWebServer.started.txt"));
    }

    [Fact]
    public void MivivanDailyRunTellsTheRentalsOfTheDayAndTheLateOnes()
    {
        Ini("OEM=Mivivan", "RENTAL=1");
        // R1 ends today and R2 ended yesterday, both not returned; R3 is returned and R4 ends
        // tomorrow, so exactly two messages are expected, today's first.
        Sql("INSERT INTO t_locations (reference, fin, rendu) VALUES ('R1', CURDATE(), 0), ('R2', CURDATE() - INTERVAL 1 DAY, 0),"
            + " ('R3', CURDATE(), 1), ('R4', CURDATE() + INTERVAL 1 DAY, 0)");
        Start();
        Assert.Equal(2, m_Messages.Count);
        Assert.Contains("R1", m_Messages[0]);
        Assert.Contains("R2", m_Messages[1]);
        Assert.DoesNotContain("R3", string.Join(" ", m_Messages));
        Assert.DoesNotContain("R4", string.Join(" ", m_Messages));
    }

    [Fact]
    public void TormedexSynthesisSumsTheLogbookByProduct()
    {
        Ini("SYNTHESE=EvraviaTormedex");
        Sql("INSERT INTO t_journal (reference, quantite) VALUES ('B2', -2), ('A1', 3), ('A1', 4)");
        Start();
        // B2 is inserted first, yet the lines are expected sorted by reference, with A1 summed as
        // 3 + 4 = 7.
        Assert.Equal(new[] { "reference;quantite", "A1;7", "B2;-2" }, File.ReadAllLines("SyntheseTormedex.csv"));
    }

    [Fact]
    public void EverWinExportIsImportedOnce()
    {
        Ini("OEM=Tormedex", "[EVERWIN]", "FILE=everwin.csv", "TIME=100");
        File.WriteAllText("everwin.csv", "nom;ville\r\nAcme;Lyon\r\nBolt;Paris\r\n");
        Start(form =>
        {
            // Act runs on the window's thread, so DoEvents lets the window's timers tick; the wait
            // lasts at most 100 × 50 ms = 5 s, until the file is moved away.
            for (int i = 0; i < 100 && File.Exists("everwin.csv"); i++)
            {
                Application.DoEvents();
                Thread.Sleep(50);
            }
        });
        Assert.Single(Directory.GetFiles(".", "everwin.csv.*.done"));
        Assert.Equal(new object[] { "Acme", "Lyon", "Bolt", "Paris" }, Sql("SELECT nom, ville FROM t_societes ORDER BY id").Rows.Cast<System.Data.DataRow>().SelectMany(r => r.ItemArray));
    }
}
