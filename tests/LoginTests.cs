/*
 * Under LOGIN=1 the tests write a login file of user;password;rights and queue the answers the
 * login dialog gets, then check the user in CConfig and which tabs were made.
 */
using System;
using System.IO;
using System.Windows.Forms;
using FendatraLib;
using GsmLib;
using Xunit;

public class LoginTests : GsmTest
{
    // Journal (bit 5) allowed, Outils (bit 4) not
    private const string RIGHTS = "32";

    public LoginTests()
    {
        // The base constructor has already moved into the test folder, so this GSM.ini lands there
        // for each test.
        Ini("LOGIN=1", "FASTLOGIN=1", "PRODUITS=1", "JOURNAL=1", "OUTILS=1");
    }

    private void Login(string user, string password, string newPassword = "")
    {
        m_Dialogs.Enqueue(form =>
        {
            Find<TextBox>(form, "textBoxUser").Text = user;
            Find<TextBox>(form, "textBoxPassword").Text = password;
            Find<TextBox>(form, "textBoxNewPassword").Text = newPassword;
            Find<TextBox>(form, "textBoxConfirm").Text = newPassword;
            Find<Button>(form, "buttonOK").PerformClick();
        });
    }

    private static void OnlyAllowedTabs()
    {
        Assert.NotNull(CTab.GetTab("Journal"));
        Assert.Null(CTab.GetTab("Outils"));
    }

    [Fact]
    public void DialogAsksAgainOnAWrongPasswordChangesItAndLimitsTheTabs()
    {
        File.WriteAllText("login", "jo;pw;" + RIGHTS);
        Login("jo", "bad");
        // This second answer closes the wrong-password box, so the third reaches the login dialog
        // when it asks again.
        m_Dialogs.Enqueue(form => form.Close());
        Login("jo", "pw", "pw2");
        Start(form => Assert.True(Find<Label>(form, "labelLogin").Visible));
        // m_Messages[0] is the login dialog's own caption, so the first message box is at index 1.
        Assert.Equal("Mot de passe incorrect", m_Messages[1]);
        Assert.Equal("jo", CConfig.LoginUser);
        OnlyAllowedTabs();
        // The login file is expected rewritten with the new password and the same rights.
        Assert.Equal("jo;pw2;" + RIGHTS, File.ReadAllText("login").Trim());

        CTab.m_Tabs.Clear();
        Login("jo", "pw2");
        Start();
        OnlyAllowedTabs();
    }

    [Fact]
    public void FastLoginFromTheCommandLineLimitsTheTabs()
    {
        string[] args = Environment.GetCommandLineArgs();
        File.WriteAllText("login", args[1] + ";" + args[2] + ";" + RIGHTS);
        Start();
        Assert.Equal(args[1], CConfig.LoginUser);
        OnlyAllowedTabs();
    }

    [Fact]
    public void CancelEndsTheProgram()
    {
        File.WriteAllText("login", "jo;pw;" + RIGHTS);
        m_Dialogs.Enqueue(form => Find<Button>(form, "buttonCancel").PerformClick());
        // Cancel is expected to leave the window disposed, ending the run.
        Assert.True(Start().IsDisposed);
    }
}
