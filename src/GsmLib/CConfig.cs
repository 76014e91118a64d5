/*
 * Loads GSM.ini into a two-level dictionary of sections and keys. It then fills every public
 * static non-constant field of CConfig by reflection, each from the [GSM] key that is the field's
 * name in upper case, converted by the field's type, and takes the three design colours from
 * [DESIGN]. Until Open runs, the fields and CUSTOM see only type defaults (Oem is Aucun, bools
 * false, strings null). The raw dictionary stays readable through GetValue and its typed variants,
 * which is how other sections such as [EVERWIN] or [OBLAZA] are read.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Reflection;
using FendatraLib;

namespace GsmLib
{
    // The settings of GSM.ini: each option is the key of its own name in upper case in [GSM]
    public static class CConfig
    {
        public const string VERSION = "5.0";

        public enum OEM { Aucun, Jalderio, OBLAZA, Tormedex, GsmPower, Mivivan, Obdero }
        public enum CO { Rien, Torlera2D }
        public enum Placements { Aucun, Simplifie, Medium, Gestion, Paletier, Export, ExportWC, Coordonnees, Linear, Max, MaxTrace, MaxTraceEse }
        public enum SynthesysLogbook { Aucune, Mensuelle, EvraviaTormedex }

        // Set at run time, not read from GSM.ini
        public static bool Nogo { get; set; }
        public static string LoginUser { get; set; }
        public static int LoginRights { get; set; }
        public static Color DesignColorPanel { get; set; }
        public static Color DesignColorWindow { get; set; }
        public static Color DesignColorButton { get; set; }
        /// <summary>
        /// Section name to key to value, both levels case-insensitive. The same instance is cleared
        /// and refilled by each Open, and LibGSM.SendConfigToTable copies all of it into t_config.
        /// </summary>
        public static Dictionary<string, Dictionary<string, string>> Ini { get; private set; } = new Dictionary<string, Dictionary<string, string>>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// Every field from here down is set by the reflection loop in Open, so adding a public
        /// static field here makes Open read a key of its upper-cased name with no other change,
        /// and renaming one changes the key it reads (MultiStocks reads MULTISTOCKS).
        /// </summary>
        public static OEM Oem;
        public static CO Commande;
        public static Placements Placement;
        public static SynthesysLogbook Synthese;
        public static string Connection;
        public static string Program;
        public static string Sauvegarde;
        public static string Graphics;
        public static string WooCommerce;
        public static string Prestashop;
        public static bool Produits;
        public static bool Client;
        public static bool Affaire;
        public static bool Journal;
        public static bool Inventaire;
        public static bool Techs;
        public static bool Machines;
        public static bool Chart;
        public static bool Outils;
        public static bool Data;
        public static bool CartNewStyle;
        public static bool MultiStocks;
        public static bool Login;
        public static bool FastLogin;
        public static bool Trace;
        public static bool SubstocksTable;
        public static bool ConfigTable;
        public static int Supplier;
        public static int Budget;
        public static int Etiquette;
        public static int CRM;
        public static int Accounting;
        public static int Emailing;
        public static int Rental;
        public static int Storage;
        public static int Soda;
        public static int Planning;
        public static int Composition;
        public static int Operation;
        public static int Jobs;
        public static int Panier;
        public static int Messages;
        public static int Documents;
        public static int Alarms;
        public static int AutoStart;
        public static int WebServer;

        // Reads the file, 0 when done
        public static int Open(string file)
        {
            // Cleared first so that keys of an earlier file do not survive a reload; with no file
            // the fields below are reset to their defaults.
            Ini.Clear();
            int n = 1;
            if (File.Exists(file))
            {
                Dictionary<string, string> section = null;
                foreach (string str in File.ReadAllLines(file))
                {
                    string line = str.Trim();
                    int pos = line.IndexOf('=');
                    // A header starts a fresh dictionary, so a section name that appears twice
                    // keeps only the keys of its last occurrence.
                    if (line.StartsWith("[") && line.EndsWith("]"))
                    {
                        section = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                        Ini[line.Substring(1, line.Length - 2)] = section;
                    }
                    else if (section != null && pos > 0)
                        section[line.Substring(0, pos).Trim()] = line.Substring(pos + 1).Trim();
                }
                n = 0;
            }

            foreach (FieldInfo field in typeof(CConfig).GetFields(BindingFlags.Public | BindingFlags.Static))
            {
                // Skips the const VERSION, which cannot be set; LoginUser and the other properties
                // are not fields and are never touched here.
                if (field.IsLiteral)
                    continue;
                string value = GetValue("GSM", field.Name.ToUpper());
                object res = null;
                if (field.FieldType == typeof(string))
                    res = value;
                else if (field.FieldType == typeof(bool))
                    res = value == "1";
                else if (field.FieldType == typeof(int))
                    res = GetIntValue("GSM", field.Name.ToUpper(), 0);
                else if (value != null && Enum.IsDefined(field.FieldType, value))
                    res = Enum.Parse(field.FieldType, value);
                else
                    res = Enum.GetValues(field.FieldType).GetValue(0);
                field.SetValue(null, res);
            }
            // Graphics is the only string field given "" instead of null when its key is missing.
            if (Graphics == null)
                Graphics = "";

            // Missing or empty [DESIGN] keys keep these defaults; a value is read as an HTML
            // colour, e.g. "#2D2D30" or "SteelBlue".
            DesignColorPanel = GetColor("PANEL", Color.FromArgb(0x2D, 0x2D, 0x30));
            DesignColorWindow = GetColor("WINDOW", Color.WhiteSmoke);
            DesignColorButton = GetColor("BUTTON", Color.SteelBlue);
            return n;
        }

        private static Color GetColor(string key, Color color)
        {
            string value = GetValue("DESIGN", key);
            return value.IsValidString() ? ColorTranslator.FromHtml(value) : color;
        }

        /// <summary>
        /// Both lookups ignore case, since both dictionary levels use OrdinalIgnoreCase; a missing
        /// section or key gives defaultValue.
        /// </summary>
        public static string GetValue(string section, string key, string defaultValue = null)
        {
            Dictionary<string, string> keys;
            string value;
            if (Ini.TryGetValue(section, out keys) && keys.TryGetValue(key, out value))
                return value;
            return defaultValue;
        }

        public static bool GetBoolValue(string section, string key)
        {
            return GetValue(section, key) == "1";
        }

        public static int GetIntValue(string section, string key, int defaultValue)
        {
            int n;
            // A missing key gives null, which TryParse rejects, so defaultValue comes back; "12"
            // gives 12, while "12.5" or "abc" give defaultValue.
            return int.TryParse(GetValue(section, key), out n) ? n : defaultValue;
        }

        // True when [GSM] OEM names this customer
        public static bool CUSTOM(OEM oem)
        {
            return Oem == oem;
        }

        // Theme colours on a tab control
        public static void ChangeAppearance(UC_Mother uc)
        {
            // Only the window colour is applied here; the panel and button colours are left to
            // other code.
            uc.BackColor = DesignColorWindow;
        }
    }
}
