/*
 * Defines the tabs of the main window, all derived from UC_Mother. UC_Table shows a read-only grid
 * filled through LibGSM.Read and remembers its query and arguments, so RefreshAll reruns whatever
 * RefreshFromDB last showed, filters included. UC_Products hands a double-clicked row's supplier
 * to a callback. UC_Orders.SearchSupplier filters its grid and brings its tab forward. The stock
 * and rental checks report through MainTools.ShowRows, and most other classes are empty
 * subclasses.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using FendatraLib;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using NPOI.XSSF.UserModel;

namespace GsmLib
{
    // A tab that keeps the rights and the user it is given
    public class UC_Rights : UC_Mother
    {
        /// <summary>
        /// Stays at -1 until SetRights is called.
        /// </summary>
        protected int m_Rights = -1;
        protected string m_User = null;

        public void SetRights(int rights)
        {
            m_Rights = rights;
        }

        public void SetUser(string user)
        {
            m_User = user;
        }
    }

    // A tab showing the rows of a query; each refresh reruns the last one
    public class UC_Table : UC_Rights
    {
        protected DataGridView m_Grid = new DataGridView();
        private string m_SQL;
        /// <summary>
        /// Empty, so that the query given to the constructor runs without parameters.
        /// </summary>
        private object[] m_Args = new object[0];

        public UC_Table(string SQL)
        {
            m_SQL = SQL;
            m_Grid.Dock = DockStyle.Fill;
            m_Grid.ReadOnly = true;
            m_Grid.AllowUserToAddRows = false;
            Controls.Add(m_Grid);
        }

        public void RefreshFromDB(string SQL, params object[] args)
        {
            // Stored before running, so a failing query is retried as-is by the next RefreshAll.
            m_SQL = SQL;
            m_Args = args;
            try
            {
                // A new LibGSM each time, which opens and closes its own connection; a base that
                // cannot be opened gives an empty grid with no message, so only query errors reach
                // the catch.
                m_Grid.DataSource = new LibGSM().Read(SQL, args);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        public override void RefreshAll(Panel panel)
        {
            base.RefreshAll(panel);
            RefreshFromDB(m_SQL, m_Args);
        }
    }

    public class UC_Products : UC_Table
    {
        private Action<string, string> m_CallBack = null;

        public UC_Products() : base("SELECT * FROM t_produits ORDER BY reference")
        {
            m_Grid.CellDoubleClick += Grid_CellDoubleClick;
        }

        public void SetCallBack(Action<string, string> callBack)
        {
            m_CallBack = callBack;
        }

        // Double-click on a product: the orders of its supplier
        private void Grid_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
        {
            DataTable dt = m_Grid.DataSource as DataTable;
            // RowIndex is -1 for a click on the column header; rows without a fournisseur column
            // are ignored.
            if (e.RowIndex < 0 || dt == null || !dt.Columns.Contains("fournisseur"))
                return;
            // A NULL supplier arrives as "" because Convert.ToString turns DBNull into an empty
            // string.
            m_CallBack?.Invoke("Commandes", Convert.ToString(dt.Rows[e.RowIndex]["fournisseur"]));
        }

        // The rows shown, from the column FirstColumn on, in an .xls or .xlsx file
        public void ExportExcel(string FileName, int FirstColumn)
        {
            DataTable dt = (DataTable)m_Grid.DataSource;
            // Only names ending in .xlsx, in any case, give the newer format; every other name is
            // written as the old .xls format.
            IWorkbook wb = FileName.EndsWith(".xlsx", StringComparison.OrdinalIgnoreCase) ? (IWorkbook)new XSSFWorkbook() : new HSSFWorkbook();
            ISheet sheet = wb.CreateSheet("t_produits");
            IRow row = sheet.CreateRow(0);
            // Cells are shifted left by FirstColumn: with columns id, reference, quantite and
            // FirstColumn 1, reference goes to cell 0 and quantite to cell 1.
            for (int c = FirstColumn; c < dt.Columns.Count; c++)
                row.CreateCell(c - FirstColumn).SetCellValue(dt.Columns[c].ColumnName);
            for (int r = 0; r < dt.Rows.Count; r++)
            {
                row = sheet.CreateRow(r + 1);
                for (int c = FirstColumn; c < dt.Columns.Count; c++)
                {
                    object value = dt.Rows[r][c];
                    // Only these four types become numeric cells; others, DBNull and float
                    // included, are written as text (DBNull as "").
                    if (value is int || value is long || value is decimal || value is double)
                        row.CreateCell(c - FirstColumn).SetCellValue(Convert.ToDouble(value));
                    else
                        row.CreateCell(c - FirstColumn).SetCellValue(Convert.ToString(value));
                }
            }
            // File.Create overwrites an existing file of that name.
            using (FileStream fs = File.Create(FileName))
                wb.Write(fs);
        }
    }

    public class UC_Logbook : UC_Table
    {
        public UC_Logbook() : base("SELECT * FROM t_journal ORDER BY id")
        {
        }
    }

    public class UC_Orders : UC_Table
    {
        public UC_Orders() : base("SELECT * FROM t_commandes ORDER BY id")
        {
        }

        // The supplier's orders, the orders tab brought forward
        public void SearchSupplier(string supplier)
        {
            // Going through RefreshFromDB keeps the filter, so later refreshes of this tab show
            // only this supplier's orders.
            RefreshFromDB("SELECT * FROM t_commandes WHERE fournisseur = @p0 ORDER BY id", supplier);
            // The tab is found by this control's Text; when none matches, only the grid changes.
            CTab tab = CTab.GetTab(Text);
            if (tab != null)
                tab.Button.PerformClick();
        }
    }

    public class UC_Tools : UC_Rights
    {
        public UserControlToolsConfig userControlToolsConfig1 = new UserControlToolsConfig();

        // Tells the products whose stock is under their minimum
        public void MakeAlarms()
        {
            // Each call opens a fresh connection; nothing is shown when no product is below its
            // minimum, since ShowRows returns on an empty table.
            DataTable dt = new LibGSM().Read("SELECT reference, quantite, minimum FROM t_produits WHERE quantite < minimum ORDER BY reference");
            MainTools.ShowRows(Local.Text("Produits sous leur stock minimum :", "Products under their minimum stock:"), dt);
        }
    }

    // The settings screen of the tools: its colour buttons
    public class UserControlToolsConfig : UserControl
    {
        // Panel, window and button colours of each scheme
        private static readonly Color[,] m_Schemes = { { Color.FromArgb(0x1F, 0x3A, 0x5F), Color.White, Color.FromArgb(0x3C, 0x7D, 0xD9) } };

        /// <summary>
        /// n counts from 1, so n = 1 picks row 0, the only scheme. Only CConfig changes here;
        /// controls already drawn keep their colours until something such as ChangeAppearance
        /// applies them again.
        /// </summary>
        public void ButtonColorClick(int n)
        {
            CConfig.DesignColorPanel = m_Schemes[n - 1, 0];
            CConfig.DesignColorWindow = m_Schemes[n - 1, 1];
            CConfig.DesignColorButton = m_Schemes[n - 1, 2];
        }
    }

    public class UC_Rental : UC_Mother
    {
        // Tells the rentals of the day that are not returned
        public void CheckRentals()
        {
            // Bound to today's date, this gives the unreturned rentals whose end is today.
            ShowRentals("fin = @p0", "Locations du jour :", "Rentals of the day:");
        }

        public static void ShowRentals(string condition, string fr, string en)
        {
            // The condition is pasted into the SQL, and @p0 is always today's date, so a condition
            // must compare against @p0, e.g. "fin < @p0" for late rentals.
            DataTable dt = new LibGSM().Read("SELECT reference, client, fin FROM t_locations WHERE rendu = 0 AND " + condition + " ORDER BY fin", DateTime.Today);
            MainTools.ShowRows(Local.Text(fr, en), dt);
        }
    }

    public class UC_Planning : UC_Mother
    {
        /// <summary>
        /// Static, so one value is shared by every planning tab and set without an instance.
        /// </summary>
        private static int m_Rights = -1;

        public static void SetRights(int rights)
        {
            m_Rights = rights;
        }
    }

    public class UC_BarCode : UC_Mother
    {
        private List<TabPage> m_Pages = new List<TabPage>();

        public void SetPages(List<TabPage> pages)
        {
            // Keeps the caller's list itself, not a copy.
            m_Pages = pages;
        }
    }

    public class UC_BarCode100 : UC_BarCode
    {
    }

    public class UC_BarCode2 : UC_BarCode
    {
    }

    public class UC_Supplier : UC_Rights
    {
    }

    public class UC_Customer : UC_Rights
    {
    }

    public class UC_Projects : UC_Rights
    {
    }

    public class UC_Carts : UC_Rights
    {
    }

    public class UC_CartsNewStyle : UC_Carts
    {
    }

    // Tabs that the window only creates
    public class UC_Budget : UC_Mother
    {
    }

    public class UC_Chart : UC_Mother
    {
    }

    public class UC_Compositions : UC_Mother
    {
    }

    public class UC_Documents : UC_Mother
    {
    }

    public class UC_DashBoard : UC_Mother
    {
    }

    public class UC_Inventory : UC_Mother
    {
    }

    public class UC_Jobs : UC_Mother
    {
    }

    public class UC_Machines : UC_Mother
    {
    }

    public class UC_Messagerie : UC_Mother
    {
    }

    public class UC_Operations : UC_Mother
    {
    }

    public class UC_Places : UC_Mother
    {
    }

    public class UC_Prestashop : UC_Mother
    {
    }

    public class UC_PrestashopAPI : UC_Mother
    {
    }

    public class UC_Techs : UC_Mother
    {
    }

    public class UC_WC : UC_Mother
    {
    }

    public class UC_WC_API : UC_Mother
    {
    }
}
