using System;
using System.Threading.Tasks;
using Cascade.Model.Coding.Bosch;
using DebugLogger = Cascade.Model.DebugLogger;
using Cascade.Model;
using System.Data.SQLite;

namespace Cascade.Model.Testplans
{
    /// <summary>
    /// FactoryCorrectionDatabase connects to the factory database, inherits the factory
    /// member class, and includes additional methods for executing SQL asynchronously on
    /// the database, logging a message from an exception and getting a database connection.
    /// </summary>
    [Serializable]
    public class FactoryCorrectionDatabase : FactoryDatabaseMember
    {
        #region variables
        private DebugLogger logger;
        #endregion
        #region constructor
        public FactoryCorrectionDatabase() 
        {
            logger = DebugLogger.GetInstance();
        }
        #endregion
        #region Asynchronous Operations

        /// <summary>
        /// ExecuteNonQuery asynchronously invokes the SQL Command ExecuteNonQuery method.
        /// </summary>
        /// <param name="sql">The SQL being executed.</param>
        /// <returns></returns>
        public async Task ExecuteNonQuery(string sql)
        {
            // GetConnection always returns an already opened connection or throws, so this never
            // yields a closed one; the state check only matters if an override returns it
            // unopened.
            SQLiteConnection conn = this.GetConnection();
            if (conn.State != System.Data.ConnectionState.Open) conn.Open();
            SQLiteCommand cmd = new SQLiteCommand(conn);
            cmd.CommandText = sql;
            try
            {
                // The command runs on a thread-pool thread so the caller is not blocked, and the
                // inner catch rethrows every SQL error, so the outer catch and its log see both
                // SQL failures and failures from scheduling the task.
                await Task.Run(() =>
                {
                    try
                    {
                        cmd.ExecuteNonQuery();
                    }
                    catch (Exception)
                    {
                        throw;
                    }
                });
            }
            catch (Exception ex)
            {
                logger.Fatal(ex.Message);
            }
            // Close runs only after the task finishes; an exception thrown before the try, from
            // opening or building the command, skips this and leaves the connection open.
            conn.Close();
        }

        public Task WriteDataAsync(string sql) => ExecuteNonQuery(sql);

        public async Task<System.Data.DataTable> ReadDataAsync(string sql)
        {
            var table = new System.Data.DataTable();
            using (SQLiteConnection conn = this.GetConnection())
            {
                try
                {
                    await Task.Run(() => new SQLiteDataAdapter(sql, conn).Fill(table));
                }
                catch (Exception ex)
                {
                    logger.Fatal(ex.Message);
                }
            }
            return table;
        }
        #endregion
        
        #region Get a Database and Connection
        
        //Connection Section
        /// <summary>
        /// GetConnection is an Override for the GetConnection Method in Database class.
        /// </summary>
        /// <returns>SQLite Connection that is open</returns>
        public override SQLiteConnection GetConnection()
        {
            // The path is built from the user profile, so each Windows account reads its own copy
            // of factory.db.
            string dbPath = string.Concat(Environment.GetEnvironmentVariable("USERPROFILE"),
                "//Documents//MATLAB//Line_Proj//factory.db");
            string fileName = string.Concat(new object[]
            {
                "Data Source=", dbPath,
                ";Version=3;"
                + "Max Pool Size=2000;Pooling=True;Connection Timeout=60;Synchronous=Off;"
            });
            // Checked before connecting because opening a missing file would create a database
            // without tables: a missing one is made from the schema shipped with the program.
            bool fileExists = System.IO.File.Exists(dbPath);
            if (!fileExists)
            {
                System.IO.Directory.CreateDirectory(System.IO.Path.GetDirectoryName(dbPath));
                gXDatabaseConnection.CreateDatabase(dbPath);
            }
            return new SQLiteConnection(fileName).OpenAndReturn();
        }
        #endregion
    }
}
