/*
 * Hosts the application's main window: a borderless form with a left column of tab buttons, a
 * header strip and a content panel into which the selected tab's user control is drawn. The
 * constructor builds the form in order: it reads the parameter file, runs the login, creates the
 * tabs the rights allow, applies language texts, pushes rights into the tabs and runs the
 * twice-a-day backup and alarm jobs. MainForm_Load then places the tab buttons, styles the header,
 * sizes the window and opens the saved or first tab. The login result in m_Rights and the uc_
 * fields are shared across these steps, so login must come before tab creation and tab creation
 * before anything that looks tabs up by name.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.Runtime.InteropServices;
using System.ComponentModel;

using FendatraLib;
using GsmLib;

namespace GSM
{
    /// This form changes the user control according to the buttons pressed
    public class MainForm5 : F_Mother
    {
        /// <summary>
        /// Size used when BigSize restores the window; the constructor replaces this placeholder
        /// with the size the designer gives the form.
        /// </summary>
        private Size m_SmallSize = new Size(100, 100);
        /// <summary>
        /// Set when the parameter file is refused or the login dialog is cancelled; MainForm_Load
        /// checks it and closes instead of finishing the layout.
        /// </summary>
        private bool m_Abort = false;
        /// <summary>
        /// Path constant declared for a login file; nothing in this form reads it.
        /// </summary>
        private const string LOGIN_FILE = ".\\login";
        /// <summary>
        /// True only while InitComboMultiStock fills the stock combo, so
        /// comboBoxBase_SelectedIndexChanged does not launch a stock while items and text are being
        /// set.
        /// </summary>
        private bool m_InitMultistock = false;
        /// <summary>
        /// Stock entries read from multistock.ini; index i matches item i of comboBoxBase because
        /// both are filled in the same loop, which ChangeBase relies on.
        /// </summary>
        private CStarter[] m_Stocks = new CStarter[30];
        private LibGSM m_GSM = new LibGSM();
        /// <summary>
        /// Set when the stored backup slot is 0, the marker of a first start; it triggers the
        /// first-start help and the shortcut hint on closing.
        /// </summary>
        private bool m_FirstRun = false;
        /// <summary>
        /// Set when the stored backup slot is -1, the marker left by a first start; MainForm_Load
        /// then opens the help once and clears it.
        /// </summary>
        private bool m_SecondRun = false;
        /// <summary>
        /// Decides which way the caption and help button images are inverted so they stay visible
        /// on the panel colour.
        /// </summary>
        private bool m_DarkTheme = false;
        private int m_Rights = -1; // every right while nobody is logged in
        /// <summary>
        /// Control of the tab last selected through TabChanged; resizing refreshes it and the close
        /// button delegates closing to it.
        /// </summary>
        private UC_Mother m_CurrentUC = null;
        /// <summary>
        /// Shared tooltip for tab buttons, the help button and the logo.
        /// </summary>
        private ToolTip m_TP = FendatraDesign.MyToolTip();
        private YODA.UC_Mailing uC_Mailing = null;
        private YODA.UC_Company uC_Company = null;
        private GP.UC_Compta uC_Compta = null;
        private GsmLib.UC_BarCode uc_Barcode = null;
        private GsmLib.UC_Budget uc_Budget = null;
        private GsmLib.UC_Carts uc_Carts = null;
        private GsmLib.UC_Chart uc_Chart = null;
        private GsmLib.UC_Compositions uc_Compositions = null;
        private GsmLib.UC_Customer uc_Customer = null;
        private GsmLib.UC_Documents uc_Documents = null;
        private UC_DashBoard uc_Graphics = null;
        private GsmLib.UC_Inventory uc_Inventory = null;
        private GsmLib.UC_Jobs uc_Jobs = null;
        private GsmLib.UC_Logbook uc_Logbook = null;
        private GsmLib.UC_Machines uc_Machines = null;
        private GsmLib.UC_Messagerie uc_Messages = null;
        private GsmLib.UC_Operations uc_Operations = null;
        private GsmLib.UC_Orders uc_Orders = null;
        private GsmLib.UC_Places uc_Places = null;
        private GsmLib.UC_Planning uc_Planning = null;
        private GsmLib.UC_Prestashop uc_Presta = null;
        private GsmLib.UC_PrestashopAPI uc_PrestaAPI = null;
        private GsmLib.UC_Products uc_Product = null;
        private GsmLib.UC_Projects uc_Project = null;
        private GsmLib.UC_Rental uc_Rental = null;
        private SODA.UC_SODA uc_SODA = null;
        private GsmLib.UC_Supplier uc_Supplier = null;
        private GsmLib.UC_Techs uc_Techs = null;
        private GsmLib.UC_Tools uc_Tools = null;
        private GsmLib.UC_WC uc_WC = null;
        private GsmLib.UC_WC_API uc_WC_API = null;

        /// <summary>
        /// SendMessage and ReleaseCapture are used together in panelTopHeader_MouseMove to start a
        /// native window drag, because the form has no border or title bar.
        /// </summary>
        [DllImport("user32.dll")]
        public static extern int SendMessage(IntPtr hWnd, int Msg, int wParam, int lParam);
        [DllImport("user32.dll")]
        public static extern bool ReleaseCapture();

        public const int WM_NCLBUTTONDOWN = 0x00A1;
        public const int HT_CAPTION = 0x2;
        /// <summary>
        /// Last window state seen by MainForm_Resize; it starts as Minimized so the first resize
        /// always records the real state.
        /// </summary>
        private FormWindowState LastWindowState = FormWindowState.Minimized;
        /// <summary>
        /// m_Moving and m_StartPoint implement the drag of the form by its own background:
        /// MouseDown records the grab point, MouseMove follows it until MouseUp.
        /// </summary>
        private bool m_Moving = false;
        private Point m_StartPoint = new Point(0, 0);
        /// <summary>
        /// Last form height and width recorded by MyResize.
        /// </summary>
        private int m_H = 0;
        private int m_W = 0;
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Callback given to the products tab; it forwards only arg to the orders tab's supplier
        /// search, and the ?. skips it when no orders tab was created.
        /// </summary>
        public void ChangeMyTab(string TabName, string arg)
        {
            uc_Orders?.SearchSupplier(arg);
        }

        public MainForm5()
        {
            // Reused for the login result and then for whether the daily jobs ran.
            bool b = false;
            // Nogo starts true when GSM.ini is absent; a failed open below asks the user, and
            // answering yes clears it so the program runs without parameters.
            CConfig.Nogo = !File.Exists("GSM.ini");
            InitializeComponent();
            // InitializeComponent has just set the designer size, so this is the size restored by
            // BigSize.
            m_SmallSize = this.Size;
            int n = CConfig.Open(".\\GSM.ini");
            if (n != 0)
            {
                string str = "Parameter file is missing in " + Environment.CurrentDirectory;
                str += "\r\nDo you want to continue";
                CConfig.Nogo = !Local.MyQuestion(this, str, false);
            }
            // Application.Exit here does not stop the constructor; construction continues and
            // MainForm_Load sees m_Abort and closes the form.
            if (CConfig.Nogo)
            {
                m_Abort = true;
                Application.Exit();
            }
            // The panel colour decides dark or light theme, and CButton gets its colours before
            // any tab button is made.
            m_DarkTheme = FendatraDesign.IsDarkColor2(CConfig.DesignColorPanel);
            CButton.SetColors(m_DarkTheme);
            // Login runs only when the products module is on; otherwise m_Rights stays -1 and
            // every TestBit check in InitTabPage passes.
            if (CConfig.Produits)
            {
                b = ManageRightsTabs();

                if (!b)
                {
                    // Cancelled login: the form is closed and the rest of the construction is
                    // skipped.
                    Close();
                    return;
                }
            }

            // Must follow the login because each tab is gated on a bit of m_Rights.
            InitTabPage();

            Local.SetLocal(0); // 0 for French
            // The presence of messages.txt switches the whole interface to English; tab names are
            // then relabelled by SetLocalTexts, which needs the tabs created above.
            if (File.Exists("messages.txt"))
            {
                Local.SetLocal(1); // 1 for English
                SetLocalTexts();
                Text = Text.Replace("GSM", "SIM");
            }
            else
                SetFrenchToolTips();
            // Passes the rights to the tabs just created; it does nothing when login is off.
            ManageRightsButtons();

            // With multiple stocks the combo first shows the current folder name, for example GSM1
            // for a working directory C:\GSM1, until the stock list selects a matching entry.
            if (!CConfig.MultiStocks)
                comboBoxBase.Visible = false;
            else
                comboBoxBase.Text = Path.GetFileName(Environment.CurrentDirectory);

            // Needs the tabs to exist, since it collects their pages by name.
            InitBarcodeMenu();

            // GSM OPTION
            if (CConfig.Login)
            {
                if (CConfig.Trace)
                    CLog.Trace("GSM Option login");

                // For one custom build, the login option shows a fixed message box.
                if (CConfig.CUSTOM(CConfig.OEM.Jalderio))
                    MessageBox.Show("Jalderio 123");
            }
            else
                CConfig.LoginUser = Environment.MachineName;

            // For one custom build, the first command-line argument is taken as the user badge and
            // appended to the window title.
            if (CConfig.CUSTOM(CConfig.OEM.OBLAZA))
            {
                string[] args = Environment.GetCommandLineArgs();
                if (args.Length > 1)
                {
                    CConfig.LoginUser = args[1];
                    this.Text = this.Text + " Badge " + CConfig.LoginUser;
                }
            }

            // For one custom build, a timer starts that runs an import periodically.
            if (CConfig.CUSTOM(CConfig.OEM.Tormedex)) EverWinImport();
            // Runs after InitTabPage because the daily jobs use uc_Tools and uc_Rental.
            b = GestionQuotidienne();

            // Cleanup of the working folder and of its TEMP subfolder runs only on a start where
            // the daily jobs ran.
            if (b)
            {
                string path = Environment.CurrentDirectory;
                UC_ToolsDB.RemoveDropBoxErrors(this, path);
                path += "\\TEMP";
                if (Directory.Exists(path))
                    UC_ToolsDB.RemoveDropBoxErrors(this, path);
            }

            if (CConfig.MultiStocks)
                InitComboMultiStock();

            if (File.Exists("icon.ico"))
                Icon = new Icon("icon.ico");
            // uc_Product is always created by InitTabPage, so this call does not depend on the
            // products tab being shown.
            uc_Product.SetCallBack(ChangeMyTab);
        }

        private void DisplayLogoLogin()
        {
            // Later checks overwrite earlier ones, so with several files present png wins over
            // jpg, and jpg over gif.
            string fn = null;
            if (File.Exists(".\\login.gif")) fn = ".\\login.gif";
            if (File.Exists(".\\login.jpg")) fn = ".\\login.jpg";
            if (File.Exists(".\\login.png")) fn = ".\\login.png";

            // A custom image replaces the text and image of the logo button, stretched to fill it;
            // with no image the header picture box is hidden.
            if (fn != null)
            {
                labelLogin.Visible = false;
                buttonLogoFendatra.Text = null;
                buttonLogoFendatra.Image = null;
                buttonLogoFendatra.BackgroundImage = Image.FromFile(fn);
                buttonLogoFendatra.BackgroundImageLayout = ImageLayout.Stretch;
            }
            else
                pictureBoxLogo.Visible = false;

            // The login label appears only when login is on and the header picture box is hidden,
            // so a custom image leaves the picture box visible and the label hidden.
            labelLogin.Visible = CConfig.Login && !pictureBoxLogo.Visible;
        }

        // Changement de dossier
        private void InitComboMultiStock()
        {
            // Guard for the combo events raised while filling it; it is cleared at the end of the
            // method.
            m_InitMultistock = true;
            int n = CStarter.Open(".\\multistock.ini");
            // A missing multistock.ini is reported and a one-stock template is written; the combo
            // stays empty on this run.
            if (n != 0)
            {
                MessageBox.Show("Pas de fichier MULTISTOCK.ini");
                StreamWriter sw = new StreamWriter(".\\multistock.ini");
                string str = "[Stock01]\r\nText=GSM1\r\nC:\\GSM1\r\n";
                sw.WriteLine(str);
                sw.Close();
            }
            else
            {
                string current = Environment.CurrentDirectory;
                // Reads sections Stock01 to Stock20 in order, for example i = 0 reads Stock01, and
                // stops at the first section with no button text, so a gap ends the list.
                for (int i = 0; i < 20; i++)
                {
                    m_Stocks[i] = CStarter.GetParam("Stock" + (i + 1).ToString("00"));
                    string buttontext = m_Stocks[i].ButtonText;
                    if (buttontext == null)
                        break;
                    comboBoxBase.Items.Add(buttontext);
                    // Selects the entry whose directory equals the working directory, so the combo
                    // shows the stock in use.
                    if (current == m_Stocks[i].Directory) comboBoxBase.Text = buttontext;
                }
            }
            m_InitMultistock = false;
        }

        // Creation des onglets
        private void CreateTab(bool Show, string Name, UC_Mother uc, string Section = null)
        {
            // The configuration section defaults to the tab name, so CreateTab(true, "Clients",
            // uc) reads key PAGE of section Clients and falls back to "Clients" when the key is
            // absent.
            if (Section == null)
                Section = Name; // par défaut

            uc.Text = Name;
            string res = CConfig.GetValue(Section, "PAGE", Name);
            // The tab is registered in CTab under Name, which is the key later used by
            // CTab.GetTab; Show is passed through unchanged.
            CTab.CreateTab(panelDisplayContent, Show, Name, uc, res);
            // Applies the configured colours to the new control.
            CConfig.ChangeAppearance(uc);
        }

        private void LoadCustom()
        {
        }

        // Creation de tous les TABS
        public void InitTabPage()
        {
            // Tabs are registered in the order of this method, which sets the order of the tab
            // buttons built in MainForm_Load.
            CManager man = new CManager();
            // The products control is always created, even when no products tab is shown, because
            // other code calls it directly.
            uc_Product = new UC_Products();

            // In one order mode the products tab comes after the suppliers tab instead of before
            // it.
            if (CConfig.Commande != CConfig.CO.Torlera2D)
            {
                if (CConfig.Produits)
                    CreateTab(CConfig.Produits, "Produits", uc_Product);
            }

            // Each TestBit checks one bit of m_Rights; with -1 (no login) all bits are set and
            // every gated tab is created.
            if (Tools.TestBit(m_Rights, 8))
            {
                uc_Supplier = new UC_Supplier();
                CreateTab(CConfig.Supplier > 0, "Fournisseurs", uc_Supplier);
            }

            if (CConfig.Commande == CConfig.CO.Torlera2D)
            {
                CreateTab(CConfig.Produits, "Produits", uc_Product);
            }

            if (Tools.TestBit(m_Rights, 9))
            {
                uc_Customer = new UC_Customer();
                CreateTab(CConfig.Client, "Clients", uc_Customer);
            }

            if (Tools.TestBit(m_Rights, 15))
            {
                uc_Project = new UC_Projects();
                CreateTab(CConfig.Affaire, "Affaires", uc_Project);
            }

            if (Tools.TestBit(m_Rights, 5))
            {
                uc_Logbook = new UC_Logbook();
                CreateTab(CConfig.Journal, "Journal", uc_Logbook);
            }

            if (Tools.TestBit(m_Rights, 19))
            {
                uc_Budget = new UC_Budget();
                // The budget tab is created when rights bit 19 is set and shown only if the budget
                // option is non-zero.
                CreateTab(CConfig.Budget != 0, "Budget", uc_Budget);
            }

            if (Tools.TestBit(m_Rights, 3))
            {
                uc_Inventory = new UC_Inventory();
                CreateTab(CConfig.Inventaire, "Inventaire", uc_Inventory);
            }

            // Label option 3 or 100 selects UC_BarCode100, any other non-zero value UC_BarCode2;
            // here rights bit 13 controls whether the tab is shown rather than whether it is
            // created.
            if (CConfig.Etiquette != 0)
            {
                if (CConfig.Etiquette == 3 || CConfig.Etiquette == 100)
                    uc_Barcode = new UC_BarCode100();
                else
                    uc_Barcode = new UC_BarCode2();
                CreateTab(Tools.TestBit(m_Rights, 13), "Etiquettes", uc_Barcode);
            }

            if (CConfig.CRM != 0)
            {
                uC_Company = new YODA.UC_Company();
                CreateTab(CConfig.CRM != 0, "CRM", uC_Company);
            }

            if (CConfig.Accounting != 0)
            {
                uC_Compta = new GP.UC_Compta();
                CreateTab(true, "Comptabilité", uC_Compta);
            }

            if (CConfig.Emailing != 0)
            {
                uC_Mailing = new YODA.UC_Mailing();
                CreateTab(true, "Emailing", uC_Mailing);
            }

            if (CConfig.Rental != 0)
            {
                uc_Rental = new UC_Rental();
                CreateTab(true, "Locations", uc_Rental);
            }

            if (CConfig.Storage != 0)
            {
                uc_Rental = new UC_Rental();
                CreateTab(true, "Storage", uc_Rental);
            }

            if (CConfig.Soda != 0)
            {
                uc_SODA = new SODA.UC_SODA();
                CreateTab(true, "SODA", uc_SODA);
            }

            if (CConfig.Planning != 0)
            {
                uc_Planning = new UC_Planning();
                CreateTab(true, "Planning", uc_Planning);
            }

            if (CConfig.Data)
                LoadCustom();

            // Any placement mode in this list creates the locations tab; any other value creates
            // none.
            switch (CConfig.Placement)
            {
                case CConfig.Placements.Simplifie:
                case CConfig.Placements.Medium:
                case CConfig.Placements.Gestion:
                case CConfig.Placements.Paletier:
                case CConfig.Placements.Export:
                case CConfig.Placements.ExportWC:
                case CConfig.Placements.Coordonnees:
                case CConfig.Placements.Linear:
                case CConfig.Placements.Max:
                case CConfig.Placements.MaxTrace:
                case CConfig.Placements.MaxTraceEse:
                    uc_Places = new UC_Places();
                    CreateTab(true, "Emplacements", uc_Places);
                    break;
            }

            if (Tools.TestBit(m_Rights, 23))
            {
                uc_Compositions = new UC_Compositions();
                CreateTab(CConfig.Composition != 0, "Compositions", uc_Compositions);
            }

            if (CConfig.Operation != 0)
            {
                uc_Operations = new UC_Operations();
                CreateTab(true, "Operations", uc_Operations);
            }


            // The orders tab needs both an order mode other than Rien and rights bit 14.
            if (CConfig.Commande != CConfig.CO.Rien)
            {
                if (Tools.TestBit(m_Rights, 14))
                {
                    uc_Orders = new UC_Orders();
                    CreateTab(true, "Commandes", uc_Orders);
                }
            }

            if (CConfig.Techs)
            {
                uc_Techs = new UC_Techs();
                CreateTab(CConfig.Techs, "Techs", uc_Techs);
            }

            if (CConfig.Machines)
            {
                uc_Machines = new UC_Machines();
                CreateTab(CConfig.Machines, "Machines", uc_Machines);
            }

            if (CConfig.Jobs != 0)
            {
                uc_Jobs = new UC_Jobs();
                CreateTab(true, "Jobs", uc_Jobs);
            }

            // Carts need both a non-zero cart option and rights bit 17; the new-style flag only
            // picks which control class is used.
            if ((CConfig.Panier != 0) && Tools.TestBit(m_Rights, 17))
            {
                if (CConfig.CartNewStyle)
                    uc_Carts = new UC_CartsNewStyle();
                else
                    uc_Carts = new UC_Carts();

                CreateTab(true, "Paniers", uc_Carts);
            }

            if (Tools.TestBit(m_Rights, 16))
            {
                uc_Graphics = new UC_DashBoard();
                // The dashboard tab is shown only when the graphics setting is not an empty
                // string.
                CreateTab(CConfig.Graphics != "", "DashBoard", uc_Graphics);
            }

            if (CConfig.Messages != 0)
            {
                uc_Messages = new UC_Messagerie();
                CreateTab(true, "Messages", uc_Messages);
            }

            // When the shop option is set, the API flag of its section picks between the API-based
            // control and the other one; both register under the same tab name.
            if (CConfig.WooCommerce != null)
            {
                if (CConfig.GetBoolValue("WOOCOMMERCE", "API"))
                {
                    uc_WC_API = new UC_WC_API();
                    CreateTab(true, "WC", uc_WC_API);
                }
                else
                {
                    uc_WC = new UC_WC();
                    CreateTab(true, "WC", uc_WC);
                }
            }

            if (CConfig.Prestashop != null)
            {
                if (CConfig.GetBoolValue("PRESTASHOP", "API"))
                {
                    uc_PrestaAPI = new UC_PrestashopAPI();
                    CreateTab(true, "Prestashop", uc_PrestaAPI);
                }
                else
                {
                    uc_Presta = new UC_Prestashop();
                    CreateTab(true, "Prestashop", uc_Presta);
                }
            }

            if (CConfig.Documents != 0)
            {
                uc_Documents = new UC_Documents();
                CreateTab(CConfig.Documents != 0, "Documents", uc_Documents);
            }

            if (CConfig.Chart)
            {
                uc_Chart = new UC_Chart();
                CreateTab(CConfig.Chart, "Graphiques", uc_Chart);
            }

            // Rights bit 4 gates the tools tab; in one custom build it is also created only when
            // the user check with prefix SU_ returns false.
            if (Tools.TestBit(m_Rights, 4))
            {
                if (CConfig.CUSTOM(CConfig.OEM.Tormedex))
                {
                    if (!Specifique_EVRAVIA.CheckUserRights(CConfig.LoginUser, "SU_"))
                    {
                        uc_Tools = new UC_Tools();
                        CreateTab(CConfig.Outils, "Outils", uc_Tools);
                    }
                }
                else
                {
                    uc_Tools = new UC_Tools();
                    CreateTab(CConfig.Outils, "Outils", uc_Tools);
                }
            }
        }

        // Creation du menu barcode
        private void InitBarcodeMenu()
        {
            // Nothing to do when no label tab was created.
            if (uc_Barcode == null)
                return;

            // Collects the pages of up to six tabs in a fixed order, skipping those not created,
            // and gives them to the label tab.
            List<TabPage> pages = new List<TabPage>();
            CTab tab = CTab.GetTab("Produits");
            if (tab != null)
                pages.Add(tab.Page);
            tab = CTab.GetTab("Fournisseurs");
            if (tab != null)
                pages.Add(tab.Page);
            tab = CTab.GetTab("Clients");
            if (tab != null)
                pages.Add(tab.Page);
            tab = CTab.GetTab("Affaires");
            if (tab != null)
                pages.Add(tab.Page);
            tab = CTab.GetTab("Techs");
            if (tab != null)
                pages.Add(tab.Page);
            tab = CTab.GetTab("Journal");
            if (tab != null)
                pages.Add(tab.Page);
            uc_Barcode.SetPages(pages);
        }

        // Method to check the logging into GSM
        private bool ManageRightsTabs()
        {
            // Without the login option every right stays set (-1) and no dialog appears.
            if (!CConfig.Login)
                return true;

            CManager man = new CManager();
            man.SetColors(CConfig.DesignColorWindow, CConfig.DesignColorButton);
            // In English mode the login dialog texts come from the message file.
            if (File.Exists("messages.txt"))
            {
                man.Set(Local.Text(285), Local.Text(286), Local.Text(287), Local.Text(288), Local.Text(273), Local.Text(284));
                man.SetChanging(Local.Text(344), Local.Text(345), Local.Text(346));
            }

            if (CConfig.Trace)
                CLog.Trace("Ligne de commande: " + Environment.CommandLine);

            string[] args = Environment.GetCommandLineArgs();

            bool fastValidated = false;
            // Fast login needs at least two arguments after the program name: args[1] is the user
            // and args[2] the password.
            if ((args.Length > 2) && CConfig.FastLogin)
            {
                man.SetUser(args[1]);
                man.SetPassword(args[2]);
                fastValidated = man.CheckPassword();
            }

            if (!fastValidated)
            {
                this.Text = this.Text + " " + man.GetUser();
                if (CConfig.Trace)
                    CLog.Trace("User: " + man.GetUser());
                // The stored credentials are tried once before any dialog, so a valid saved login
                // skips the prompt.
                bool validate = man.CheckPassword();

                // Loops until the password is accepted; a dialog result of 1 cancels, sets m_Abort
                // and makes the constructor close the form.
                while (!validate)
                {
                    int dr = man.ShowLogin();
                    if (dr == 1)
                    {
                        m_Abort = true;
                        return false;
                    }
                    validate = man.CheckPassword();
                    if (!validate)
                        Local.MsgBox("Mot de passe incorrect", "Incorrect password");
                    else
                        m_Rights = man.GetRights();
                }
            }

            // Whichever path validated, the final user and rights come from the manager and are
            // stored both here and in the configuration.
            CConfig.LoginUser = man.GetUser();
            CConfig.LoginRights = m_Rights = man.GetRights();
            return true;
        }

        // Method to check the logging and get appropriated rights 		
        private bool ManageRightsButtons()
        {
            if (!CConfig.Login)
                return true;

            // Pushes the rights into the tab controls already created; the ?. skips tabs that were
            // not, while the planning rights are set through a static call whether or not its tab
            // exists.
            uc_Tools?.SetRights(m_Rights);
            uc_Product?.SetUser(CConfig.LoginUser);
            uc_Product?.SetRights(m_Rights);
            uc_Supplier?.SetRights(m_Rights);
            uc_Customer?.SetRights(m_Rights);
            uc_Project?.SetRights(m_Rights);
            uc_Logbook?.SetRights(m_Rights);
            uc_Carts?.SetRights(m_Rights);
            uc_Orders?.SetRights(m_Rights);
            UC_Planning.SetRights(m_Rights);
            return true;
        }

        // Methods in charge of setting tooltips
        private void Message(Button BT, int Num, int tooltip)
        {
            // Button text and tooltip are both taken from the message table by number.
            BT.Text = Local.Text(Num);
            m_TP.SetToolTip(BT, Local.Text(tooltip));
        }

        private void Message(CTab tab, int Num, int tooltip)
        {
            if (tab == null)
                return;
            Message(tab.Button, Num, tooltip);
        }

        /// <summary>
        /// After the localized texts, a PAGE value in the tab's configuration section overrides
        /// both the page and button text, so a configured label wins over the translation.
        /// </summary>
        private void MyMessage(string Name, int button, int tooltip)
        {
            CTab tab = CTab.GetTab(Name);
            if (tab == null) return;
            Message(tab, button, tooltip);
            string res = CConfig.GetValue(Name, "PAGE");
            if (res != null)
            {
                tab.Page.Text = res;
                tab.Button.Text = res;
            }
        }

        // Tooltips setting
        private void SetLocalTexts()
        {
            // Only tabs that exist get relabelled; MyMessage returns silently for the others.
            MyMessage("Produits", 3, 6);
            MyMessage("Fournisseurs", 312, 7);
            MyMessage("Journal", 2, 2);
            MyMessage("Inventaire", 348, 8);
            MyMessage("Outils", 5, 10);
            MyMessage("Emplacements", 484, 620);
            buttonHelp.Text = Local.Text(411);
            // The help button gets its tooltip from a separate tooltip instance rather than m_TP.
            ToolTip tp = FendatraDesign.MyToolTip();
            tp.SetToolTip(buttonHelp, "Please click here!");
            MyMessage("Clients", 340, 341);
            MyMessage("Etiquettes", 350, 351);
            MyMessage("Affaires", 360, 361);
            MyMessage("Locations", 426, 426);
            MyMessage("Paniers", 537, 538);
            MyMessage("DashBoard", 590, 598);
            MyMessage("Commandes", 600, 601);
            MyMessage("WC", 612, 613);
            MyMessage("Compositions", 617, 618);
            MyMessage("Comptabilité", 627, 627);
            tp.SetToolTip(pictureBoxLogo, "Restart SIM\r\nCtrl: Start a new SIM");
        }

        private void FrenchToolTip(string Name, string Txt)
        {
            // Missing tabs are skipped, so one list serves every configuration.
            CTab tab = CTab.GetTab(Name);
            if (tab != null)
                m_TP.SetToolTip(tab.Button, Txt);
        }

        private void SetFrenchToolTips()
        {
            FrenchToolTip("Produits", "Gestion des articles");
            FrenchToolTip("Fournisseurs", "Gestion des fournisseurs");
            FrenchToolTip("Journal", "Historique des mouvements");
            FrenchToolTip("Inventaire", "Gestion de l'inventaire");
            FrenchToolTip("Outils", "Configuration et paramétrage");
            FrenchToolTip("Emplacements", "Gestion des emplacements");
            FrenchToolTip("Documents", "Gestion des documents de la CRM");
            m_TP.SetToolTip(buttonHelp, "Aide, documentation et support");
            FrenchToolTip("Clients", "Gestion des clients");
            FrenchToolTip("Etiquettes", "Gestion des etiquettes");
            FrenchToolTip("Affaires", "Gestion des affaires");
            FrenchToolTip("Locations", "Gestion des locations");
            FrenchToolTip("Paniers", "Gestion des paniers");
            FrenchToolTip("DashBoard", "Visualiser les graphiques de stock");
            FrenchToolTip("Commandes", "Gestion des commandes fournisseurs");
            FrenchToolTip("WC", "Interface avec WooCommerce");
            FrenchToolTip("Compositions", "Gestion des compositions");
            m_TP.SetToolTip(pictureBoxLogo, "Relance GSM\r\nCtrl: Lance un autre GSM");
        }


        private void SaveMySQL(string Destination, string TableName)
        {
            // A non-zero result shows the error and retries the same table once with ";NOSSL;"
            // appended to the connection string.
            int n = FendatraSqlDump.CopyTableToCsv(Destination, CConfig.Connection, TableName);
            if (n != 0)
            {
                MessageBox.Show(FendatraSqlDump.Error());
                FendatraSqlDump.CopyTableToCsv(Destination, CConfig.Connection + ";NOSSL;", TableName);
            }
        }

        /// <summary>
        /// Copies eight fixed tables one after another into Dest, or into the working directory
        /// when Dest is null.
        /// </summary>
        private void BackupWeb(string Dest = null)
        {
            if (Dest == null) Dest = Environment.CurrentDirectory;
            SaveMySQL(Dest, "t_produits");
            SaveMySQL(Dest, "t_journal");
            SaveMySQL(Dest, "t_societes");
            SaveMySQL(Dest, "t_contacts");
            SaveMySQL(Dest, "t_actions");
            SaveMySQL(Dest, "t_ventes");
            SaveMySQL(Dest, "t_bank");
            SaveMySQL(Dest, "t_expenses");
        }

        private void BackupFile(string Destination)
        {
            // Empty or invalid destinations are ignored.
            if (!Destination.IsValidString())
                return;

            // Destination fichier Excel
            if (Destination.Contains(".xls"))
            {
                uc_Product.RefreshFromDB("SELECT * FROM t_produits  ORDER BY reference");
                uc_Product.ExportExcel(Destination, 0);
            }
            else
            {
                // Destination fichier MDB
                if (!MainTools.ConfirmBackUp(this)) return;

                // Retries until the backup returns 0 or the user declines another attempt; each
                // failure shows a message before asking.
                while (true)
                {
                    int n = UC_ToolsDB.DistantFileBackup(Destination);
                    if (n == 0)
                    {
                        // Success is shown by appending a word to the window title.
                        this.Text = this.Text + " sauvegardé";
                        break;
                    }
                    MessageBox.Show("Erreurs pendant la sauvegarde vers " + Destination);
                    if (!Local.MyQuestion(this, "Nouvel essai", false))
                    {
                        break;
                    }
                }
            }
        }

        private void ProcessAlarms()
        {
            // In monthly mode alarms run only when the stored month number differs from the
            // current one, for example stored 3 and now April runs them and stores 4; in any other
            // mode they run on every call.
            if (CConfig.Synthese == CConfig.SynthesysLogbook.Mensuelle)
            {
                int OldMonth = Persistant2.GetInt("DernierMois.txt");
                if (DateTime.Now.Month != OldMonth)
                {
                    // The tools control is created on demand when rights did not create its tab.
                    if (uc_Tools == null)
                        uc_Tools = new UC_Tools();
                    uc_Tools.MakeAlarms();
                    Persistant2.Set("DernierMois.txt", DateTime.Now.Month.ToString());
                }
            }
            else
            {
                if (uc_Tools == null)
                    uc_Tools = new UC_Tools();
                uc_Tools.MakeAlarms();
            }
        }

        // Return true if Daily operations has to be done
        private bool GestionQuotidienne()
        {
            // One custom build shows a welcome message before the daily checks.
            if (CConfig.CUSTOM(CConfig.OEM.GsmPower))
                MainTools.WelcomeMessage(m_GSM, this);

            // Get last backup
            int n = Persistant2.GetInt("LastBackup.txt");
            // The stored slot doubles as a run marker: 0 means first start, which is rewritten to
            // -1; -1 marks the start after that.
            if (n == -1)
                m_SecondRun = true;
            if (n == 0)
            {
                m_FirstRun = true;
                Persistant2.Set("LastBackup.txt", "-1");
            }

            // Add 12 hours
            int current = DateTime.Now.DayOfYear;
            // The slot is the day of year times two, plus one after noon: 1 February (day 32) at
            // 14:00 gives 65 and at 09:00 gives 64; 12:xx still counts as morning because the test
            // is Hour > 12.
            current *= 2;
            if (DateTime.Now.Hour > 12) current++;
            bool bReturn = false;

            // Check if it is neccessary
            if (n != current)
            {
                // Firstrun, display the help
                if (m_FirstRun)
                    (uc_Tools ?? new UC_Tools()).userControlToolsConfig1.ButtonColorClick(1);
                else
                    Persistant2.Set("LastBackup.txt", current.ToString());

                // Backup the shared base
                if (m_GSM.IsACCESS())
                {
                    FendatraBackup.MakeCopies("GSM.mdb");
                }

                // Backup various tables
                string Sauvegardes = CConfig.Sauvegarde;
                // Several destinations are separated by semicolons, for example
                // "D:\Save;E:\stock.xls" gives two; with a non-Access base each one first gets the
                // table copies, then the file or Excel backup.
                if (Sauvegardes.IsValidString())
                {
                    string[] Destinations = Sauvegardes.Split(';');
                    foreach (string Dest in Destinations)
                    {
                        if (!m_GSM.IsACCESS())
                            BackupWeb(Dest);
                        BackupFile(Dest);
                    }
                }

                // LoadList all logbooks and get alarms if there are some
                if (CConfig.Alarms != 0)
                    ProcessAlarms();

                // Check location rentals of the day
                if (CConfig.CUSTOM(CConfig.OEM.Mivivan))
                {
                    uc_Rental.CheckRentals();
                    MainTools.MivivanRentals();
                }

                // One synthesis mode runs its logbook synthesis on the default connection after
                // the other jobs.
                if (CConfig.Synthese == CConfig.SynthesysLogbook.EvraviaTormedex)
                {
                    m_GSM.SetDefaultConnection();
                    LogbookSynthesis_Specific synthesis = new LogbookSynthesis_Specific();
                    synthesis.SetLibGSM(m_GSM);
                    synthesis.SyntheseTormedex(false);
                }
                // True means the jobs ran in this half-day slot; the constructor then cleans the
                // working folders.
                bReturn = true;
            }
            return bReturn;
        }
        
        private void EverWinImport()
        {
            // A Windows Forms timer, so ticks run on the UI thread; the interval comes from the
            // configuration and defaults to 60000 ms, one minute.
            Timer t = new Timer();
            t.Tag = "EVERWIN";
            t.Interval = CConfig.GetIntValue("EVERWIN", "TIME", 60000);
            t.Tick += new EventHandler(EverWinTick);
            t.Start();
        }

        public void EverWinTick(object sender, EventArgs e)
        {
            Timer t = (Timer)sender;
            // The tag test makes the handler act only for the timer created in EverWinImport.
            if ((string)t.Tag == "EVERWIN")
            {
                Specifique_EVRAVIA.ImportEverWinEvravia(m_GSM);
            }
        }

        private static bool IsSqlName(string name)
        {
            // Accepts only non-empty names made of letters, digits and underscores: "t_produits"
            // passes, "t-produits" or "a b" fail; char.IsLetterOrDigit also accepts accented
            // letters.
            if (string.IsNullOrEmpty(name))
                return false;
            foreach (char ch in name)
                if (!char.IsLetterOrDigit(ch) && ch != '_')
                    return false;
            return true;
        }

        private void AutoStart()
        {
            if (CConfig.AutoStart == 0)
                return;

            // The command line is split on spaces and colons, so "a b:t_journal:ref:X" gives [a,
            // b, t_journal, ref, X]: table at index 2, field at 3, value at 4.
            string[] parts = Environment.CommandLine.Split(' ', ':');
            if (parts.Length > 4)
            {
                string Table = parts[2];
                string Champs = parts[3];
                string Valeur = parts[4];
                // Table and field go into the SQL text unquoted, so both must pass IsSqlName or
                // nothing is loaded.
                if (!IsSqlName(Table) || !IsSqlName(Champs))
                    return;
                // Quotes in the value are doubled, so l'arbre becomes l''arbre inside the literal;
                // the example above yields SELECT * from t_journal WHERE ref='X'.
                string SQL = "SELECT * from " + Table + " WHERE " + Champs + "='" + Valeur.Replace("'", "''") + "'";
                // Logbook queries go to the logbook control and any other table to the products
                // control.
                switch (Table)
                {
                    case "t_journal":
                        uc_Logbook.RefreshFromDB(SQL);
                        break;
                    default:
                        uc_Product.RefreshFromDB(SQL);
                        break;
                }
            }
        }

        private void MainForm_Resize(object sender, EventArgs e)
        {
            // Only records the new window state; nothing else reacts here.
            if (WindowState == LastWindowState)
                return;

            LastWindowState = WindowState;
        }

        private void labelLogin_Click(object sender, EventArgs e)
        {
            // Clicking the login label or the header logo ends the process and exits.
            FendatraProcess.Suicide(this);
            Application.Exit();
        }

        private void pictureBoxLogo_Click(object sender, EventArgs e)
        {
            FendatraProcess.Suicide(this);
            Application.Exit();
        }

        private int ChangeBase(int index, string str = null)
        {
            // index is a combo index, valid in m_Stocks because both were filled together; a
            // launch result of 0 closes this instance.
            int n = m_Stocks[index].Launch(str);
            if (n == 0)
                Application.Exit();
            return n;
        }

        private int ChangeBaseByName(string target, string badge = null)
        {
            // FindString returns the first item beginning with the text, ignoring case, so "gsm"
            // picks GSM1 before GSM2; no match returns 1, the same non-zero result as a failed
            // launch.
            int index = comboBoxBase.FindString(target);
            if (index >= 0)
                return ChangeBase(index, badge);
            else return 1;
        }

        private void comboBoxBase_SelectedIndexChanged(object sender, EventArgs e)
        {
            // One custom build uses the combo as an alert list: a fixed prefix is stripped from
            // the text and the rest is passed to an external program after a "!".
            if (CConfig.CUSTOM(CConfig.OEM.Obdero))
            {
                string target = comboBoxBase.Text.Replace("Alerte sur l'affaire ", "");
                Tools.Launcher("Obdero.exe", "!" + target);
            }
            else
            {
                // Ignores events raised while InitComboMultiStock fills the combo.
                if (m_InitMultistock)
                    return;

                // In one custom build the text is first tried as a badge; a successful switch
                // returns here.
                if (CConfig.CUSTOM(CConfig.OEM.OBLAZA))
                {
                    if (ChangeOBLAZA(comboBoxBase.Text) == 0)
                        return;
                }
                // A typed text that matches no item leaves SelectedIndex at -1, which must not
                // reach m_Stocks.
                if (comboBoxBase.SelectedIndex < 0)
                    return;
                int n = m_Stocks[comboBoxBase.SelectedIndex].Launch();
                if (n == 0)
                    Application.Exit();
            }
        }

        /// <summary>
        /// Static so MainForm_Load can open the help on a second start without an event.
        /// </summary>
        public static void ButtonHelp()
        {
            // Launch help methods
            GsmHelp.Show(CConfig.DesignColorWindow, CConfig.DesignColorButton, Local.IsFrench());
        }

        private void ButtonHelp(object sender, EventArgs e)
        {
            ButtonHelp();
        }

        private void buttonHelp_Click(object sender, EventArgs e)
        {
            // With Ctrl held, the version file is deleted and the process helper is called; there
            // is no return after it, so the help call follows if control comes back.
            if (Tools.ControlKeyPressed())
            {
                File.Delete("version5.txt");
                FendatraProcess.Suicide(this);
            }
            ButtonHelp(sender, e);
        }

        private void MainForm_Closing(object sender, EventArgs e)
        {
            // After a first start the user is told, in French and English, to put a shortcut to
            // the program on the desktop.
            if (m_FirstRun)
            {
                string stg = "Créez un raccourci vers ";
                stg += Environment.CurrentDirectory;
                stg += "\\GSM.exe\r\net copiez le sur le bureau pour relancer GSM la prochaine fois";
                string str = "Create a shortcut to ";
                str += Environment.CurrentDirectory;
                str += "\\SIM.exe\r\nand copy it to your desktop to restart SIM next time";
                Local.MsgBox(stg, str);
            }
        }

        private int ChangeOBLAZA(string badge)
        {
            // The badge is mapped to a stock name, shown in a message box, then matched by prefix
            // in the combo; an unknown badge or stock returns 1.
            string stock = MainTools.OBLAZAGetStockFromBadge(badge);
            MessageBox.Show("Badge: " + badge + " Cible: " + stock);
            if (stock != null)
            {
                int index = comboBoxBase.FindString(stock);
                if (index >= 0)
                    return ChangeBase(index, badge);
            }
            return 1;
        }

        private void comboBoxBase_KeyUp(object sender, KeyEventArgs e)
        {
            // Only the Return key triggers a switch; the text is normalized first and then tried
            // as a stock name, then as a badge in one custom build, else reported as unknown.
            if (e.KeyCode != Keys.Return)
                return;

            comboBoxBase.Text = MainTools.NumKeys(comboBoxBase.Text);
            if (ChangeBaseByName(comboBoxBase.Text) == 0)
                return;

            if (CConfig.CUSTOM(CConfig.OEM.OBLAZA))
            {
                if (ChangeOBLAZA(comboBoxBase.Text) == 0)
                    return;
            }
            MessageBox.Show("Inconnu");
        }

        // Handles Moving
        private void MainForm5_MouseDown(object sender, MouseEventArgs e)
        {
            m_Moving = true;
            m_StartPoint = new Point(e.X, e.Y);
        }

        private void MainForm5_MouseUp(object sender, MouseEventArgs e)
        {
            m_Moving = false;
        }

        private void MainForm5_MouseMove(object sender, MouseEventArgs e)
        {
            if (!m_Moving) return;

            // The form moves so the grab point stays under the cursor: grabbed at (10, 5) with the
            // cursor now at screen (300, 200), the form goes to (290, 195).
            Point p = PointToScreen(e.Location);
            Location = new Point(p.X - this.m_StartPoint.X, p.Y - this.m_StartPoint.Y);
        }

        // Initilize Style Layout
        private void InitStyle(int H, int W)
        {
            int TOP = 30;  // Defalut 40
            int CTRL = 175; // Default 160

            // Add Controls panel & controls
            panelControlButtons.Dock = DockStyle.Left;
            // Header docked top and button column docked left; the content panel is not docked and
            // is placed by MyResize instead.
            panelTopHeader.Dock = DockStyle.Top;       // New

            // Size of panels
            panelTopHeader.Height = TOP;  // Default 40
            panelControlButtons.Width = CTRL; // Default 160

            // Some colors
            labelTabName.BackColor = CConfig.DesignColorPanel;

            // This is to put the logo at the left of login
            // Logo Picture Box & Texts
            pictureBoxLogo.SizeMode = PictureBoxSizeMode.StretchImage;
            // Moves the logo, stock combo and version label into the header.
            panelTopHeader.Controls.Add(pictureBoxLogo);

            // Combo Base
            comboBoxBase.Dock = DockStyle.Left;
            panelTopHeader.Controls.Add(comboBoxBase);

            // Label Copyright Version
            labelCopyrightVersion.Dock = DockStyle.Left;
            // The version label fills the header height, 30 pixels with TOP above.
            labelCopyrightVersion.Height = panelTopHeader.Height;    // Defalut 40
            labelCopyrightVersion.Width = 400;   // Default 550
            panelTopHeader.Controls.Add(labelCopyrightVersion);

            // Change colors
            FendatraDesign.ChangePanelColor(panelControlButtons, CConfig.DesignColorPanel);
            FendatraDesign.ChangePanelColor(panelTopHeader, CConfig.DesignColorPanel);
            FendatraDesign.ResetAllControlsForeColor(panelTopHeader);
        }

        // Insert 3 spaces at the start of tabpages
        private void SetTextButton()
        {
            // Controls shorter than three characters are left alone.
            foreach (Control ctl in panelControlButtons.Controls)
            {
                string str = ctl.Text;
                if (str.Length < 3)
                    continue;

                // New install
                if (str.Length > 12)
                    ctl.Font = new Font(ctl.Font.Name, ctl.Font.Size - 1, ctl.Font.Style);

                //  DO NOT Substring(0,1) there is one control with 1 char
                if (!str.Substring(0, 2).Contains(" "))
                    ctl.Text = "   " + str;
            }
        }

        private void AddSpecialButtons()
        {
            // Add controls of Minimize Close buttons
            SetMinMaxCloseButtons();

            // Add 3 spaces if not French
            if (!Local.French())
                SetTextButton();


            // Logo SIM
            CButton.SetButtonStyle(buttonLogoFendatra, "GSM");
            // The logo text depends on the language: GSM in French, SIM in English.
            buttonLogoFendatra.Font = new Font("Bauhaus 93", 25);
            buttonLogoFendatra.Text = Local.Text("  GSM", "  SIM");
            buttonLogoFendatra.Dock = DockStyle.Top;
            // Added after the tab buttons, it is last in the collection, is docked first and so
            // sits at the very top of the column.
            panelControlButtons.Controls.Add(buttonLogoFendatra);

            // This needs to be triggered after CButton.SetButtonStyle which replace 
            // the string from ini.GUI
            DisplayLogoLogin();

            // Help
            CButton.SetButtonStyle(buttonHelp, "AIDE");
            // The help image is inverted on light themes, the reverse of the caption buttons,
            // which are inverted on dark themes.
            if (!m_DarkTheme)
                buttonHelp.Image = FendatraDesign.InvertImageColor(buttonHelp.Image);
            buttonHelp.Text = Local.Msg("   Aide", 26);
            buttonHelp.Dock = DockStyle.Bottom;
            buttonHelp.Padding = new Padding(20, 0, 0, 0);
            panelControlButtons.Controls.Add(buttonHelp);
        }

        // New Min Max Close Buttons code
        private void FormatMinMaxCloseButton(Button myButton)
        {
            if (m_DarkTheme)
                myButton.Image = FendatraDesign.InvertImageColor(myButton.Image);
            myButton.FlatAppearance.BorderSize = 0;
            // Only the close button turns red under the mouse.
            if (myButton == buttonClose)
                myButton.FlatAppearance.MouseOverBackColor = Color.Red;
            // Docked right at 50 pixels wide; the last one added is docked first and lands at the
            // far right.
            myButton.Dock = DockStyle.Right;
            myButton.Width = 50;
        }

        private void SetMinMaxCloseButtons()
        {
            // Added in the order reduce, maximize, close, which puts close at the far right and
            // reduce leftmost.
            FormatMinMaxCloseButton(buttonReduce);
            FormatMinMaxCloseButton(buttonClose);
            FormatMinMaxCloseButton(buttonMaximize);
            panelTopHeader.Controls.Add(this.buttonReduce);
            panelTopHeader.Controls.Add(this.buttonMaximize);
            panelTopHeader.Controls.Add(this.buttonClose);
        }

        private void MyResize()
        {
            int H = this.Height;
            int W = this.Width;
            // Display Panel
            panelDisplayContent.Size = new Size(W - panelControlButtons.Width, H - panelTopHeader.Height);
            panelDisplayContent.Location = new Point(panelControlButtons.Width, panelTopHeader.Height);
            // Logo SIM
            pictureBoxLogo.Location = new Point(buttonMaximize.Location.X - 180, 0);
            // Tab Name
            labelTabName.Location = new Point((panelTopHeader.Width - labelTabName.Width) / 2 - 60, (panelTopHeader.Height - labelTabName.Height) / 2);
            // Logo position
            pictureBoxLogo.Location = new Point(pictureBoxLogo.Location.X, (panelTopHeader.Height - pictureBoxLogo.Height) / 2 + 1);

            // Stores the size only when it changed; the layout above is applied every time.
            if (H == m_H && W == m_W) return;
            m_H = H;
            m_W = W;
        }

        private void MainForm5_SizeChanged(object sender, EventArgs e)
        {
            // Avoid to Resize at start
            if (!this.Visible) return;

            MyResize();
            // The current tab redraws into the resized panel.
            if (m_CurrentUC != null)
                m_CurrentUC.RefreshAll(panelDisplayContent);
        }

        // Tabs managements
        // Refresh the observed tabpage
        private void TabChanged(UC_Mother uc, string text)
        {
            // Installed on every tab button in MainForm_Load; the selected control becomes the
            // target of resize refreshes and of the close button.
            m_CurrentUC = uc;
            labelTabName.Text = text;
            uc.RefreshAll(panelDisplayContent);
        }

        // Startup code
        private void MainForm_Load(object sender, EventArgs e)
        {
            // Remote prog or logo for specific customer
            MainTools.RemoteSettings(m_GSM);
            if (CConfig.Program != null)
            {
                this.labelCopyrightVersion.Text = CConfig.Program;
                this.ShowIcon = false;
            }
            else this.labelCopyrightVersion.Text = "Version "
                + CConfig.VERSION + "  "
                + this.labelCopyrightVersion.Text;

            // Add the tabs control
            CTab tab = null;
            // Walks CTab.m_Tabs from last to first, so with three tabs it adds indices 2, 1, 0;
            // null entries are skipped.
            for (int i = 0; i < CTab.m_Tabs.Count; i++)
            {
                int n = CTab.m_Tabs.Count - i - 1;
                tab = CTab.m_Tabs[n];
                if (tab != null)
                {
                    tab.Button.SetDelegate(this.TabChanged);
                    panelControlButtons.Controls.Add(tab.Button);
                }

            }

            // Add special buttons
            AddSpecialButtons();

            // A setting of 1 starts a separate web server program.
            if (CConfig.WebServer == 1)
                Tools.Launcher("FendatraWebServer.exe", true);

            // An abort requested by the constructor lands here, after the buttons were added but
            // before any layout or tab opening.
            if (m_Abort)
            {
                Application.Exit();
                Close();
            }
            else
            {
                // The texture is loaded from a temporary copy, since a Bitmap keeps its source
                // file locked for as long as it lives.
                if (File.Exists(".\\Texture.jpg"))
                {
                    string name = FendatraFile.GetTempName("TEXTURE");
                    File.Copy(".\\Texture.jpg", name);
                    this.BackgroundImage = new Bitmap(name);
                }

                // Runs before a tab is opened, so a command-line query fills the logbook or
                // products control first.
                AutoStart();
                // Maximizes the form, then docks and styles panels and places the content panel
                // for the new size.
                BigSize();
                InitStyle(this.Height, this.Width); // This method is delayed for the display
                MyResize();

                // Lancement du premier TAB
                string str = Persistant2.Get("TabPosition.txt");
                CTab firstTab = CTab.GetFirstTab();
                if (str.IsValidString())
                    firstTab = CTab.GetTab(str);
                if (firstTab != null)
                    firstTab.Button.PerformClick();
                // On the start after a first start, the help window opens once.
                if (m_SecondRun)
                {
                    ButtonHelp();
                    m_SecondRun = false;
                }

                // Tools create tables
                CheckAndCreateTables();
            }
        }

        // Tools create tables
        private void CheckAndCreateTables()
        {
            // The database is opened only when one of the two table options is on, and closed
            // again at the end.
            if ((!CConfig.SubstocksTable) && (!CConfig.ConfigTable))
                return;

            m_GSM.Open();

            if (CConfig.SubstocksTable)
            {
                // The sub-stock table is created if missing before it is updated.
                m_GSM.CreateTableIfNotExists("t_sousstocks");
                m_GSM.UpdateSubstockTable();
            }
            if (CConfig.ConfigTable)
                m_GSM.SendConfigToTable();

            m_GSM.Close();
        }

        // Call the new program 'GSM.exe'
        private void buttonLogoFendatra_Click(object sender, EventArgs e)
        {
            // Ctrl+click starts another instance and leaves this one running; a plain click asks
            // first, then ends this one.
            if (Tools.ControlKeyPressed())
            {
                Tools.Launcher("GSM.exe", true);
            }
            else
            {
                if (!Local.MyQuestion(this, Local.Text("Voulez-vous redémarrer le logiciel ?", "Do you want to restart ?"), true)) return;
                // End of GSM
                FendatraProcess.Suicide(this);
                // Close current one
                Application.Exit();
            }
        }

        private void BigSize()
        {
            // From Normal the form is maximized with MaximumSize capped to the screen's working
            // area, so the borderless window does not go past it; otherwise it returns to
            // m_SmallSize.
            if (WindowState == FormWindowState.Normal)
            {
                Rectangle rc = Screen.GetWorkingArea(this);
                this.MaximumSize = new Size(rc.Width, rc.Height);
                WindowState = FormWindowState.Maximized;
            }
            else
            {
                WindowState = FormWindowState.Normal;
                Size = m_SmallSize;
            }
        }

        private void panelTopHeader_MouseMove(object sender, MouseEventArgs e)
        {
            // A left-button drag on the header hands the mouse to Windows as a title-bar drag, the
            // only way to move the borderless form from the header.
            if (e.Button == MouseButtons.Left)
            {
                ReleaseCapture();
                SendMessage(this.Handle, WM_NCLBUTTONDOWN, HT_CAPTION, 0);
            }
        }

        private void buttonReduce_Click(object sender, EventArgs e)
        {
            WindowState = FormWindowState.Minimized;
        }

        // Application closing - nice way to leave
        private void buttonClose_Click(object sender, EventArgs e)
        {
            // Test for DashBoard WEB
            if (Tools.ControlKeyPressed())
            {
                int days = DateTime.Now.DayOfYear;
                days -= 278;
                MessageBox.Show("" + (-days) + " days");
                return;
            }

            // Closing is delegated to the current tab, which receives the form; one custom build
            // also passes the update executable path from the configuration. With no tab opened
            // yet the application exits directly.
            if (m_CurrentUC != null)
            {
                // GSM got automatic Update
                if (CConfig.CUSTOM(CConfig.OEM.GsmPower))
                {
                    string toExe = CConfig.GetValue("UPDATE", "PATHEXE");
                    m_CurrentUC.MyClose(toExe, this);
                }
                else
                    m_CurrentUC.MyClose(this);
            }
            else
                Application.Exit();
        }

        private void buttonMaximize_Click(object sender, EventArgs e)
        {
            BigSize();
        }

        // To keep smoothly layout
        private void InvertColors(Button ctl)
        {
            // Swapping back and fore colours twice, on enter and on leave, brings the button back
            // to its first look.
            Color c = ctl.BackColor;
            ctl.BackColor = ctl.ForeColor;
            ctl.ForeColor = c;
        }

        private void buttonHelp_MouseLeave(object sender, EventArgs e)
        {
            InvertColors(buttonHelp);
        }

        private void buttonHelp_MouseEnter(object sender, EventArgs e)
        {
            InvertColors(buttonHelp);
        }

        private void buttonLogoFendatra_MouseEnter(object sender, EventArgs e)
        {
            InvertColors(buttonLogoFendatra);
        }

        private void buttonLogoFendatra_MouseLeave(object sender, EventArgs e)
        {
            InvertColors(buttonLogoFendatra);
        }

        protected override void Dispose(bool disposing)
        {
            // Disposes the designer container holding the binding source.
            if (disposing && (components != null))
                components.Dispose();
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer-created controls; their designer positions and sizes are mostly replaced at
        /// load time by docking and MyResize.
        /// </summary>
        private System.Windows.Forms.BindingSource bindingSource1;
        private System.Windows.Forms.OpenFileDialog openFileDialog1;
        private System.Windows.Forms.Label labelLogin;
        private System.Windows.Forms.ComboBox comboBoxBase;
        private System.Windows.Forms.Panel panelDisplayContent;
        private System.Windows.Forms.Label labelCopyrightVersion;
        private System.Windows.Forms.Button buttonHelp;
        private System.Windows.Forms.Panel panelTopHeader;
        private System.Windows.Forms.Label labelTabName;
        private System.Windows.Forms.PictureBox pictureBoxLogo;
        private System.Windows.Forms.Button buttonReduce;
        private System.Windows.Forms.Button buttonClose;
        private System.Windows.Forms.Button buttonMaximize;
        private System.Windows.Forms.Button buttonLogoFendatra;
        private System.Windows.Forms.Panel panelControlButtons;

        /// <summary>
        /// Creates the controls and wires every event handler of the form; the designer positions
        /// and sizes are placeholders that InitStyle, AddSpecialButtons and MyResize replace
        /// through docking and computed positions. FormBorderStyle None removes the native frame,
        /// which is why dragging, maximizing and closing are handled by this form's own buttons and
        /// mouse handlers.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainForm5));
            this.openFileDialog1 = new System.Windows.Forms.OpenFileDialog();
            this.bindingSource1 = new System.Windows.Forms.BindingSource(this.components);
            this.labelLogin = new System.Windows.Forms.Label();
            this.comboBoxBase = new System.Windows.Forms.ComboBox();
            this.buttonHelp = new System.Windows.Forms.Button();
            this.panelDisplayContent = new System.Windows.Forms.Panel();
            this.labelCopyrightVersion = new System.Windows.Forms.Label();
            this.panelTopHeader = new System.Windows.Forms.Panel();
            this.buttonClose = new System.Windows.Forms.Button();
            this.buttonMaximize = new System.Windows.Forms.Button();
            this.labelTabName = new System.Windows.Forms.Label();
            this.buttonReduce = new System.Windows.Forms.Button();
            this.pictureBoxLogo = new System.Windows.Forms.PictureBox();
            this.buttonLogoFendatra = new System.Windows.Forms.Button();
            this.panelControlButtons = new System.Windows.Forms.Panel();
            ((System.ComponentModel.ISupportInitialize)(this.bindingSource1)).BeginInit();
            this.panelTopHeader.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxLogo)).BeginInit();
            this.panelControlButtons.SuspendLayout();
            this.SuspendLayout();
            // 
            // openFileDialog1
            // 
            this.openFileDialog1.FileName = "openFileDialog1";
            // 
            // labelLogin
            // 
            this.labelLogin.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.labelLogin.AutoSize = true;
            this.labelLogin.Location = new System.Drawing.Point(3742, 57);
            this.labelLogin.Name = "labelLogin";
            this.labelLogin.Size = new System.Drawing.Size(45, 19);
            this.labelLogin.TabIndex = 8;
            this.labelLogin.Text = "Login";
            this.labelLogin.Click += new System.EventHandler(this.labelLogin_Click);
            // 
            // comboBoxBase
            // 
            this.comboBoxBase.FormattingEnabled = true;
            this.comboBoxBase.Location = new System.Drawing.Point(195, 45);
            this.comboBoxBase.Name = "comboBoxBase";
            this.comboBoxBase.Size = new System.Drawing.Size(119, 25);
            this.comboBoxBase.TabIndex = 10;
            this.comboBoxBase.SelectedIndexChanged += new System.EventHandler(this.comboBoxBase_SelectedIndexChanged);
            this.comboBoxBase.KeyUp += new System.Windows.Forms.KeyEventHandler(this.comboBoxBase_KeyUp);
            // 
            // buttonHelp
            // 
            this.buttonHelp.BackColor = System.Drawing.SystemColors.HotTrack;
            this.buttonHelp.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.buttonHelp.Cursor = System.Windows.Forms.Cursors.Hand;
            this.buttonHelp.FlatAppearance.BorderSize = 0;
            this.buttonHelp.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.buttonHelp.Font = new System.Drawing.Font("Century Gothic", 14.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.buttonHelp.ForeColor = System.Drawing.SystemColors.ActiveCaptionText;
            this.buttonHelp.Image = ((System.Drawing.Image)(resources.GetObject("buttonHelp.Image")));
            this.buttonHelp.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.buttonHelp.Location = new System.Drawing.Point(21, 146);
            this.buttonHelp.Name = "buttonHelp";
            this.buttonHelp.Size = new System.Drawing.Size(137, 44);
            this.buttonHelp.TabIndex = 12;
            this.buttonHelp.Text = "Aide";
            this.buttonHelp.UseVisualStyleBackColor = false;
            this.buttonHelp.Click += new System.EventHandler(this.buttonHelp_Click);
            this.buttonHelp.MouseEnter += new System.EventHandler(this.buttonHelp_MouseEnter);
            this.buttonHelp.MouseLeave += new System.EventHandler(this.buttonHelp_MouseLeave);
            // 
            // panelDisplayContent
            // 
            this.panelDisplayContent.Location = new System.Drawing.Point(310, 192);
            this.panelDisplayContent.Margin = new System.Windows.Forms.Padding(2);
            this.panelDisplayContent.Name = "panelDisplayContent";
            this.panelDisplayContent.Size = new System.Drawing.Size(886, 364);
            this.panelDisplayContent.TabIndex = 14;
            // 
            // labelCopyrightVersion
            // 
            this.labelCopyrightVersion.Font = new System.Drawing.Font("Century Gothic", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelCopyrightVersion.ForeColor = System.Drawing.Color.White;
            this.labelCopyrightVersion.Location = new System.Drawing.Point(22, 17);
            this.labelCopyrightVersion.Name = "labelCopyrightVersion";
            this.labelCopyrightVersion.Size = new System.Drawing.Size(292, 23);
            this.labelCopyrightVersion.TabIndex = 18;
            this.labelCopyrightVersion.Text = "Copyright © Fendatra-Software 2024";
            this.labelCopyrightVersion.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // panelTopHeader
            // 
            this.panelTopHeader.BackColor = System.Drawing.Color.Transparent;
            this.panelTopHeader.Controls.Add(this.buttonClose);
            this.panelTopHeader.Controls.Add(this.comboBoxBase);
            this.panelTopHeader.Controls.Add(this.buttonMaximize);
            this.panelTopHeader.Controls.Add(this.labelTabName);
            this.panelTopHeader.Controls.Add(this.labelCopyrightVersion);
            this.panelTopHeader.Controls.Add(this.buttonReduce);
            this.panelTopHeader.Controls.Add(this.pictureBoxLogo);
            this.panelTopHeader.ForeColor = System.Drawing.Color.White;
            this.panelTopHeader.Location = new System.Drawing.Point(319, 26);
            this.panelTopHeader.Name = "panelTopHeader";
            this.panelTopHeader.Size = new System.Drawing.Size(841, 114);
            this.panelTopHeader.TabIndex = 0;
            this.panelTopHeader.MouseMove += new System.Windows.Forms.MouseEventHandler(this.panelTopHeader_MouseMove);
            // 
            // buttonClose
            // 
            this.buttonClose.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.buttonClose.Image = ((System.Drawing.Image)(resources.GetObject("buttonClose.Image")));
            this.buttonClose.Location = new System.Drawing.Point(787, 39);
            this.buttonClose.Margin = new System.Windows.Forms.Padding(2);
            this.buttonClose.Name = "buttonClose";
            this.buttonClose.Size = new System.Drawing.Size(44, 51);
            this.buttonClose.TabIndex = 25;
            this.buttonClose.UseVisualStyleBackColor = true;
            this.buttonClose.Click += new System.EventHandler(this.buttonClose_Click);
            // 
            // buttonMaximize
            // 
            this.buttonMaximize.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.buttonMaximize.Image = ((System.Drawing.Image)(resources.GetObject("buttonMaximize.Image")));
            this.buttonMaximize.Location = new System.Drawing.Point(729, 39);
            this.buttonMaximize.Margin = new System.Windows.Forms.Padding(2);
            this.buttonMaximize.Name = "buttonMaximize";
            this.buttonMaximize.Size = new System.Drawing.Size(44, 51);
            this.buttonMaximize.TabIndex = 26;
            this.buttonMaximize.UseVisualStyleBackColor = true;
            this.buttonMaximize.Click += new System.EventHandler(this.buttonMaximize_Click);
            // 
            // labelTabName
            // 
            this.labelTabName.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)));
            this.labelTabName.AutoSize = true;
            this.labelTabName.BackColor = System.Drawing.Color.Black;
            this.labelTabName.Font = new System.Drawing.Font("Century Gothic", 14.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelTabName.ForeColor = System.Drawing.Color.Black;
            this.labelTabName.Location = new System.Drawing.Point(375, 45);
            this.labelTabName.Name = "labelTabName";
            this.labelTabName.Size = new System.Drawing.Size(15, 23);
            this.labelTabName.TabIndex = 18;
            this.labelTabName.Text = " ";
            this.labelTabName.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // buttonReduce
            // 
            this.buttonReduce.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.buttonReduce.Image = ((System.Drawing.Image)(resources.GetObject("buttonReduce.Image")));
            this.buttonReduce.Location = new System.Drawing.Point(673, 39);
            this.buttonReduce.Margin = new System.Windows.Forms.Padding(2);
            this.buttonReduce.Name = "buttonReduce";
            this.buttonReduce.Size = new System.Drawing.Size(44, 51);
            this.buttonReduce.TabIndex = 24;
            this.buttonReduce.UseVisualStyleBackColor = true;
            this.buttonReduce.Click += new System.EventHandler(this.buttonReduce_Click);
            // 
            // pictureBoxLogo
            // 
            this.pictureBoxLogo.Location = new System.Drawing.Point(491, 39);
            this.pictureBoxLogo.Name = "pictureBoxLogo";
            this.pictureBoxLogo.Size = new System.Drawing.Size(101, 43);
            this.pictureBoxLogo.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.pictureBoxLogo.TabIndex = 9;
            this.pictureBoxLogo.TabStop = false;
            this.pictureBoxLogo.Click += new System.EventHandler(this.pictureBoxLogo_Click);
            // 
            // buttonLogoFendatra
            // 
            this.buttonLogoFendatra.Cursor = System.Windows.Forms.Cursors.Hand;
            this.buttonLogoFendatra.FlatAppearance.BorderSize = 0;
            this.buttonLogoFendatra.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.buttonLogoFendatra.Font = new System.Drawing.Font("Bauhaus 93", 26.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.buttonLogoFendatra.ForeColor = System.Drawing.Color.White;
            this.buttonLogoFendatra.Image = ((System.Drawing.Image)(resources.GetObject("buttonLogoFendatra.Image")));
            this.buttonLogoFendatra.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.buttonLogoFendatra.Location = new System.Drawing.Point(28, 17);
            this.buttonLogoFendatra.Name = "buttonLogoFendatra";
            this.buttonLogoFendatra.Size = new System.Drawing.Size(142, 44);
            this.buttonLogoFendatra.TabIndex = 18;
            this.buttonLogoFendatra.Text = "    GSM";
            this.buttonLogoFendatra.Click += new System.EventHandler(this.buttonLogoFendatra_Click);
            this.buttonLogoFendatra.MouseEnter += new System.EventHandler(this.buttonLogoFendatra_MouseEnter);
            this.buttonLogoFendatra.MouseLeave += new System.EventHandler(this.buttonLogoFendatra_MouseLeave);
            // 
            // panelControlButtons
            // 
            this.panelControlButtons.AutoScroll = true;
            this.panelControlButtons.BackColor = System.Drawing.SystemColors.Control;
            this.panelControlButtons.Controls.Add(this.buttonLogoFendatra);
            this.panelControlButtons.Controls.Add(this.buttonHelp);
            this.panelControlButtons.Location = new System.Drawing.Point(8, 26);
            this.panelControlButtons.Margin = new System.Windows.Forms.Padding(2);
            this.panelControlButtons.Name = "panelControlButtons";
            this.panelControlButtons.Size = new System.Drawing.Size(223, 598);
            this.panelControlButtons.TabIndex = 13;
            // 
            // MainForm5
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 17F);
            this.ClientSize = new System.Drawing.Size(1241, 582);
            this.Controls.Add(this.panelTopHeader);
            this.Controls.Add(this.panelControlButtons);
            this.Controls.Add(this.panelDisplayContent);
            this.Controls.Add(this.labelLogin);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Margin = new System.Windows.Forms.Padding(4);
            this.Name = "MainForm5";
            this.Text = "GSM";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.MainForm_Closing);
            this.Load += new System.EventHandler(this.MainForm_Load);
            this.SizeChanged += new System.EventHandler(this.MainForm5_SizeChanged);
            this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.MainForm5_MouseDown);
            this.MouseMove += new System.Windows.Forms.MouseEventHandler(this.MainForm5_MouseMove);
            this.MouseUp += new System.Windows.Forms.MouseEventHandler(this.MainForm5_MouseUp);
            this.Resize += new System.EventHandler(this.MainForm_Resize);
            ((System.ComponentModel.ISupportInitialize)(this.bindingSource1)).EndInit();
            this.panelTopHeader.ResumeLayout(false);
            this.panelTopHeader.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxLogo)).EndInit();
            this.panelControlButtons.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
    }
}
