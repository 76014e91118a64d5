/*
 * Tests for the shell form and for settings loading. Each test writes settings lines through Ini,
 * starts the form through Start with a callback that inspects its controls, and then checks files
 * or static state afterwards.
 */
using System.IO;
using System.Windows.Forms;
using FendatraLib;
using GsmLib;
using Xunit;

public class ShellTests : GsmTest
{
    [Fact]
    public void TabsOfTheSettingsOpenOnClickTheLastOneAtNextStartAndCloseEnds()
    {
        // INVENTAIRE=0 must leave no Inventaire tab, and Products is expected to show first.
        Ini("PRODUITS=1", "JOURNAL=1", "INVENTAIRE=0");
        Start(form =>
        {
            Assert.Null(CTab.GetTab("Inventaire"));
            Panel display = Find<Panel>(form, "panelDisplayContent");
            Assert.IsType<UC_Products>(display.Controls[0]);
            CTab.GetTab("Journal").Button.PerformClick();
            Assert.IsType<UC_Logbook>(display.Controls[0]);
            Assert.Equal(DockStyle.Fill, display.Controls[0].Dock);
            Assert.Equal("Journal", Find<Label>(form, "labelTabName").Text);
            Find<Button>(form, "buttonClose").PerformClick();
            Assert.False(form.Visible);
        });
        // Closing the form is expected to save the name of the last opened tab, which the second
        // start reads back.
        Assert.Equal("Journal", File.ReadAllText("TabPosition.txt"));

        // The tab list is static, so it is cleared to let the second start build its tabs afresh.
        CTab.m_Tabs.Clear();
        Start(form => Assert.IsType<UC_Logbook>(Find<Panel>(form, "panelDisplayContent").Controls[0]));
    }

    [Fact]
    public void MessagesFileTurnsTheTextsEnglish()
    {
        // Copies messages.txt from the test binary folder into the working directory. PAGE=Items
        // under [Produits] renames that tab.
        File.Copy(Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, "messages.txt"), "messages.txt");
        Ini("PRODUITS=1", "GRAPHICS=1", "[Produits]", "PAGE=Items");
        Start(form =>
        {
            Assert.Equal("SIM", form.Text);
            Assert.Equal("Dashboard", CTab.GetTab("DashBoard").Button.Text.Trim());
            Assert.Equal("Items", CTab.GetTab("Produits").Button.Text.Trim());
            Assert.Equal("Help", Find<Button>(form, "buttonHelp").Text.Trim());
        });
    }

    [Fact]
    public void MissingSettingsAskToGoOnAndNoEndsTheProgram()
    {
        // No Ini call is made, so the settings file is absent and the program is expected to stop.
        Form form = Start();
        Assert.True(form.IsDisposed || !form.Visible);
        Assert.Contains("Parameter file is missing", m_Messages[0]);
    }

    [Fact]
    public void SettingsAreReadByTheirNameWithTheirTypes()
    {
        // SYNTHESE=unknown must fall back to Aucune, and absent keys must give false, null or
        // empty. #102030 splits into red 0x10, green 0x20 and blue 0x30.
        Ini("SUPPLIER=2", "CLIENT=1", "PLACEMENT=Gestion", "OEM=Mivivan", "SYNTHESE=unknown", "[DESIGN]", "PANEL=#102030");
        // Open returns 0 on success and nonzero for a missing file.
        Assert.Equal(0, CConfig.Open("GSM.ini"));
        Assert.Equal(2, CConfig.Supplier);
        Assert.True(CConfig.Client);
        Assert.False(CConfig.Journal);
        Assert.Equal(CConfig.Placements.Gestion, CConfig.Placement);
        Assert.True(CConfig.CUSTOM(CConfig.OEM.Mivivan));
        Assert.Equal(CConfig.SynthesysLogbook.Aucune, CConfig.Synthese);
        Assert.Null(CConfig.Sauvegarde);
        Assert.Equal("", CConfig.Graphics);
        Assert.Equal(System.Drawing.Color.FromArgb(0x10, 0x20, 0x30), CConfig.DesignColorPanel);
        Assert.NotEqual(0, CConfig.Open("missing.ini"));
    }
}
