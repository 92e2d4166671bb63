/*
 * Gives test plan members helpers that turn loosely typed database cell values into doubles, ints,
 * bools, bytes and dates, with fallback defaults. It also runs SQL SELECT queries against SQLite.
 * The connection is taken lazily from the gXDatabaseConnection singleton and cached, so later
 * queries reuse it. Query and connection problems are shown as message boxes instead of being
 * thrown.
 */
using System;
using System.Data;
using System.Data.SQLite;
using System.Threading.Tasks;
using System.Windows;

namespace Cascade.Model.Testplans
{
   public class FactoryDatabaseMember
   {
        /// <summary>
        /// Set by the first GetConnection call that succeeds and returned unchanged after that.
        /// </summary>
        private SQLiteConnection _connection;
        public FactoryDatabaseMember()
        {
            
        }

        /// <summary>
        /// The number of rows the last GetSQLSelectResult read.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public int LastRowCount { get; private set; }

        /// <summary>
        /// The maker database whose tables this member reads (see SQLiteDataBase.DataBaseTableNames).
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public string CrDatabase { get; set; }

        /// <summary>
        /// A value that is not a double goes through ToString, commas become dots, and the result
        /// is parsed with the invariant culture, so "3,5" gives 3.5. Empty text, text starting with
        /// "#NV", or unparsable text gives 0; "1.234,5" becomes "1.234.5" and so yields 0.
        /// </summary>
        public static double GetDoubleFromNull(object sin)
        {
            if (!(sin is double))
            {
                string s = sin.ToString();
                s = s.Replace(',', '.');
                double returnValue = 0;
                if (s == null || s.Length == 0 || (s.IndexOf("#NV") == 0))
                    return returnValue;
                try
                {
                    returnValue = Double.Parse(s, System.Globalization.CultureInfo.InvariantCulture);
                }
                catch (FormatException ex)
                {
                    returnValue = 0;
                }
                return returnValue;
            }
            else return (double)sin;

        }
        public static int GetIntFromNull(object s)
        {
            // Converts through float and then truncates toward zero, so 2.7 gives 2 and -2.7 gives
            // -2.
            int returnValue = (int)Convert.ToSingle(s);
            return returnValue;
        }

        public static bool GetBoolFromNull(object s)
        {
            try
            {
                int valueString = s.ToString().Length;
                // Only "true" in any letter case gives true; "1" and "yes" give false.
                if (valueString > 0)
                    return s.ToString().ToLower() == "true" ? true : false;
                else return false;
            }
            catch (Exception e)
            {
                return false;
            }
        }

        public static byte GetByteFromNull(object s)
        {
            if (s == null)
                return 0;

            try
            {
                string test = s.ToString();
                // Only four-character text is parsed, read as base-2 digits, so "1010" gives 10;
                // any other length or a non-binary digit gives 0.
                return (test.Length == 4 ? Convert.ToByte(test, 2) : (byte)(0));
            }
            catch (Exception ex)
            {
                return 0;
            }
        }

        public static DateTime GetDateFromNull(object s)
        {
            DateTime returnValue = DateTime.Now;
            // The invariant culture is tried first, then the current culture, and 1 January 1900
            // is used if both fail. TryParse always overwrites the initial DateTime.Now.
            if (DateTime.TryParse(s.ToString(), System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out returnValue))
            { }
            else if (DateTime.TryParse(s.ToString(), System.Globalization.CultureInfo.CurrentCulture, System.Globalization.DateTimeStyles.None, out returnValue))
            { }
            else
            {
                returnValue = new DateTime(1900, 1, 1);
            }
            return returnValue;
        }
        // Kept apart so the model's own methods run where no WPF is loaded.
        protected static void ShowError(string text) => MessageBox.Show(text);

        public virtual SQLiteConnection GetConnection()
        {
            if (_connection != null)
                return _connection;
          
                string connectionFile = gXDatabaseConnection.GetInstance().sqlitePath;
            // An empty sqlitePath means no database is set up. The cache stays empty, so the next
            // call checks again.
            if (connectionFile.Length == 0)
            {
                ShowError("Keine SQLite Datenbankverbindung aufgebaut");
                return null;
            }
            _connection = gXDatabaseConnection.GetInstance().GetConnection(false).Connection;
            return _connection;
        }
        public async Task<DataTable> GetSQLSelectResult(string command)
        {
            SQLiteConnection sqliteConnection = GetConnection();
            DataTable dtSQLResult = new DataTable();
            dtSQLResult.Locale = System.Globalization.CultureInfo.InvariantCulture;
            // Reset before the query, so a failed query leaves the count at 0 and returns an empty
            // table.
            LastRowCount = 0;
            SQLiteCommand sqliteCommand = sqliteConnection.CreateCommand();
            sqliteCommand.CommandText = command;
            try
            {
                SQLiteDataAdapter sqliteRd = new SQLiteDataAdapter();
                sqliteRd.SelectCommand = sqliteCommand;
                // Fill opens and closes the connection itself if it is not already open, so
                // callers need not open it first.
                sqliteRd.Fill(dtSQLResult);
                LastRowCount = dtSQLResult.Rows.Count;
                sqliteRd = null;
            }
            catch (Exception ex)
            {
                ShowError("Fehler bei der SQL-Abfrage: " + ex.ToString());
            }
            return dtSQLResult;
        }



    }
}
