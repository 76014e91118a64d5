/*
 * Each test writes a GSM.ini and base rows, runs the window through Start, acts on it from its
 * Shown event, then checks the grid in panelDisplayContent and what the run left in the base.
 */
using System.Data;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using FendatraLib;
using GsmLib;
using Xunit;

public class BaseTests : GsmTest
{
    private static DataGridView Grid(Form form)
    {
        // The current tab's control is the first child of panelDisplayContent, and Single fails
        // unless it holds exactly one grid.
        return Find<Panel>(form, "panelDisplayContent").Controls[0].Controls.OfType<DataGridView>().Single();
    }

    [Fact]
    public void StartMakesTheTablesTakesTheRemoteProgramAndShowsTheRows()
    {
        Ini("PRODUITS=1", "JOURNAL=1", "SUBSTOCKSTABLE=1", "CONFIGTABLE=1");
        Sql("INSERT INTO t_produits (reference, fournisseur) VALUES ('A1', 'Acme'), ('B2', 'Bolt');"
            + "INSERT INTO t_journal (reference, quantite) VALUES ('A1', 3);"
            + "INSERT INTO t_config VALUES ('REMOTE', 'PROGRAM', 'Stock Nord')");
        Start(form =>
        {
            Assert.Equal("Stock Nord", Find<Label>(form, "labelCopyrightVersion").Text);
            // Two products give two rows, so the test expects no empty new-row line at the grid's
            // end.
            Assert.Equal(2, Grid(form).Rows.Count);
            CTab.GetTab("Journal").Button.PerformClick();
            Assert.Equal(1, Grid(form).Rows.Count);
        });
        // These checks run once the window has ended: two sub-stock rows, the PRODUITS flag stored
        // under section GSM, and the REMOTE row gone once it was read.
        Assert.Equal(2, Sql("SELECT * FROM t_sousstocks").Rows.Count);
        Assert.Equal("1", Sql("SELECT valeur FROM t_config WHERE section = 'GSM' AND cle = 'PRODUITS'").Rows[0][0]);
        Assert.Empty(Sql("SELECT * FROM t_config WHERE section = 'REMOTE'").Rows);
    }

    [Fact]
    public void DoubleClickOnAProductShowsTheOrdersOfItsSupplier()
    {
        Ini("PRODUITS=1", "COMMANDE=Torlera2D");
        Sql("INSERT INTO t_produits (reference, fournisseur) VALUES ('A1', 'Acme'), ('B2', 'Bolt');"
            + "INSERT INTO t_commandes (fournisseur, reference) VALUES ('Acme', 'A1'), ('Bolt', 'B2'), ('Bolt', 'B3')");
        Start(form =>
        {
            CTab.GetTab("Produits").Button.PerformClick();
            DoubleClickSecondRow(form);
            Assert.IsType<UC_Orders>(Find<Panel>(form, "panelDisplayContent").Controls[0]);
            Assert.Equal("Commandes", Find<Label>(form, "labelTabName").Text);
            // Row 1 is the second product, so only the orders of its supplier, B2 and B3, are
            // expected.
            Assert.Equal(new[] { "B2", "B3" }, Grid(form).Rows.Cast<DataGridViewRow>().Select(r => r.Cells["reference"].Value));
        });

        // With no orders tab, the products stay
        CTab.m_Tabs.Clear();
        // The tab list is static and the constructor clears it only once per test, so it is
        // emptied before this second start.
        Ini("PRODUITS=1");
        Start(form =>
        {
            CTab.GetTab("Produits").Button.PerformClick();
            DoubleClickSecondRow(form);
            Assert.IsType<UC_Products>(Find<Panel>(form, "panelDisplayContent").Controls[0]);
        });
    }

    private static void DoubleClickSecondRow(Form form)
    {
        // OnCellDoubleClick is protected, so it is called by reflection; column 0, row 1 is the
        // second row.
        typeof(DataGridView).GetMethod("OnCellDoubleClick", BindingFlags.NonPublic | BindingFlags.Instance)
            .Invoke(Grid(form), new object[] { new DataGridViewCellEventArgs(0, 1) });
    }
}
