/*
 * Places the owner SQLite database beside the executable, using a file IO provider that must be
 * set exactly once before Initialize runs. Initialize creates an empty file when none exists and
 * checks it by reading DatabaseInfo.DBVersion. If that query fails, it calls ImportTestplanFile.
 * GetConnection returns a new, unopened connection on each call.
 */
using System;
using System.Data;
using System.Data.SQLite;
using System.IO;



namespace Cascade.Model
{
    /// <summary>
    ///     Represents an OwnerDatabase where the SQLite file resides as a local file on disk.
    /// </summary>
    public class FileOwnerDatabase : OwnerDatabase
    {
        private string _databaseLocation;

        private bool _initialized;

        /// <summary>
        ///     Name of the owner database file in the program's folder.
        /// </summary>
        protected const string DatabaseFileName = "Owner.db";

        /// <summary>
        ///     Get owner database file IO provider
        /// </summary>
        public IFileIOProvider FileIOProvider { get; private set; }

        /// <summary>
        ///     Set the IO provider for database file read/write 
        /// </summary>
        /// <param name="fileIOProvider">Valid IFileIOProvider object</param>
        /// <exception cref="ArgumentNullException"></exception>
        /// <exception cref="InvalidProgramException"></exception>
        public void SetFileIOProvider(IFileIOProvider fileIOProvider)
        {

            if (fileIOProvider == null)
                throw new ArgumentNullException("Supplied IFileIOProvider object should be null.");

            // A second call throws even when it passes the same provider, so the provider stays
            // fixed after the first successful set.
            if (this.FileIOProvider != null)
                throw new InvalidProgramException("IFileIOProvider has already been set, call this function while construct.");

            FileIOProvider = fileIOProvider;
        }

        protected override SQLiteConnection GetConnection()
        {
            SQLiteConnectionStringBuilder cb = new SQLiteConnectionStringBuilder();
            cb.DataSource = _databaseLocation;
            cb.Password = "YOUR_DATABASE_PASSWORD";

            SQLiteConnection connection = new SQLiteConnection(cb.ToString());
            return connection;
        }

        protected override void Initialize()
        {
            if (_initialized)
                return;

            // The flag is set before the work so that repeat calls return early. It is cleared
            // only on the missing-provider path, so a later failure still leaves it true.
            _initialized = true;

            if (this.FileIOProvider == null)
            {
                _initialized = false;
                throw new InvalidProgramException("Set suitable FileIOProvider before loaded.");
            }

 

            _databaseLocation = Path.Combine(this.FileIOProvider.GetExePath(), DatabaseFileName);

            var testplanFileName = DatabaseFileName;

            var localDatabaseAvailable = this.FileIOProvider.FileExists(_databaseLocation);

            // When the file is missing, opening and closing a connection makes SQLite create an
            // empty database. The version query below then fails on it, which leads to the import.
            if (!localDatabaseAvailable)
            {
                SQLiteConnection newConnection = GetConnection();
                newConnection.Open();
                newConnection.Close();
            }

            string cmdtext = "SELECT DBVersion from DatabaseInfo";

            var table = new DataTable();

            SQLiteConnection connection = GetConnection();

            SQLiteCommand command = connection.CreateCommand();
            command.CommandText = cmdtext;

            try
            {
                connection.Open();

                SQLiteDataReader reader = command.ExecuteReader();
                table.Load(reader);

                connection.Close();
            }
            catch (Exception)
            {
                // Any exception from opening or querying lands here, for example a missing
                // DatabaseInfo table. The loaded table is not used further.
                ImportTestplanFile(testplanFileName);
            }
        }
    }
}
