/*
 * Wraps one database connection: Access through OleDb when no connection string is set, otherwise
 * MySQL/MariaDB through MySqlConnector. Read is self-contained and opens and closes around its
 * query. Execute and the table helpers use only a connection a caller opened with Open, which then
 * needs Close to release it. Arguments are bound in order, the i-th as @pi.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.OleDb;
using FendatraLib;
using MySqlConnector;

namespace GsmLib
{
    // The base: MySQL/MariaDB on CConfig.Connection, else the Access file GSM.mdb
    public class LibGSM
    {
        /// <summary>
        /// Stays null until SetDefaultConnection, and while it is null ConnectionString follows
        /// CConfig.Connection.
        /// </summary>
        private string m_Connection = null;
        private DbConnection m_Con = null;

        public void SetDefaultConnection()
        {
            // Pins the current value, so a later reload of GSM.ini no longer changes this
            // instance; if CConfig.Connection is null at this point, the instance keeps following
            // it.
            m_Connection = CConfig.Connection;
        }

        // The connection set, else the settings' one
        private string ConnectionString()
        {
            return m_Connection ?? CConfig.Connection;
        }

        public bool IsACCESS()
        {
            return !ConnectionString().IsValidString();
        }

        // 0 when open
        public int Open()
        {
            try
            {
                // Disposes any connection already held so that calling Open twice does not leave
                // one open.
                Close();
                if (IsACCESS())
                    m_Con = new OleDbConnection("Provider=Microsoft.Jet.OLEDB.4.0;Data Source=GSM.mdb");
                else
                    m_Con = new MySqlConnection(ConnectionString());
                m_Con.Open();
                return 0;
            }
            catch (Exception ex)
            {
                if (CConfig.Trace)
                    CLog.Trace("Base: " + ex.Message);
                // A failed open leaves no connection, so Execute then returns 0 without running
                // and Read returns an empty table.
                m_Con = null;
                return 1;
            }
        }

        public void Close()
        {
            if (m_Con != null)
                m_Con.Dispose();
            m_Con = null;
        }

        private DbCommand Command(string SQL, object[] args)
        {
            DbCommand cmd = m_Con.CreateCommand();
            cmd.CommandText = SQL;
            for (int i = 0; i < args.Length; i++)
            {
                DbParameter p = cmd.CreateParameter();
                p.ParameterName = "@p" + i;
                // ADO.NET takes DBNull.Value, not null, as SQL NULL, so a null argument is sent as
                // NULL.
                p.Value = args[i] ?? DBNull.Value;
                cmd.Parameters.Add(p);
            }
            return cmd;
        }

        // The rows of a query, values as parameters @p0, @p1...: opens the base, reads, closes;
        // an empty table when the base cannot be opened
        public DataTable Read(string SQL, params object[] args)
        {
            DataTable dt = new DataTable();
            if (Open() != 0)
                return dt;
            try
            {
                using (DbDataReader reader = Command(SQL, args).ExecuteReader())
                    dt.Load(reader);
            }
            finally
            {
                // The connection is closed even when the query throws; the exception still reaches
                // the caller (UC_Table catches it).
                Close();
            }
            return dt;
        }

        public int Execute(string SQL, params object[] args)
        {
            // Needs Open first; Read closes the connection, so an Execute right after a Read does
            // nothing and returns 0.
            if (m_Con == null)
                return 0;
            return Command(SQL, args).ExecuteNonQuery();
        }

        public void CreateTableIfNotExists(string name)
        {
            // Only this one table name is known; any other name does nothing.
            if (name == "t_sousstocks")
                Execute("CREATE TABLE IF NOT EXISTS t_sousstocks (reference VARCHAR(50) NOT NULL PRIMARY KEY, quantite INT NOT NULL DEFAULT 0)");
        }

        // Adds the products that t_sousstocks lacks
        public void UpdateSubstockTable()
        {
            Execute("INSERT INTO t_sousstocks (reference) SELECT reference FROM t_produits WHERE reference NOT IN (SELECT reference FROM t_sousstocks)");
        }

        // GSM.ini's entries replace the rows of t_config
        public void SendConfigToTable()
        {
            // All rows are deleted before the inserts, so t_config ends up holding exactly the
            // current CConfig.Ini, one row per section and key.
            Execute("DELETE FROM t_config");
            foreach (KeyValuePair<string, Dictionary<string, string>> section in CConfig.Ini)
                foreach (KeyValuePair<string, string> key in section.Value)
                    Execute("INSERT INTO t_config (section, cle, valeur) VALUES (@p0, @p1, @p2)", section.Key, key.Key, key.Value);
        }
    }
}
