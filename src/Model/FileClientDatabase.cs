/*
 * Supplies the base ClientDatabase with a SQLite database kept in the workspace file. An
 * IFileIOProvider must be set through SetFileIOProvider before Initialize runs. Initialize
 * resolves the path, creates the file if missing, reads the table list to check that the file is a
 * readable SQLite database, then runs the base class's setup SQL.
 */
using System;
using System.IO;
using Cascade.Resources;
using Cascade.ViewModel;

namespace Cascade.Model
{
    public class FileClientDatabase : ClientDatabase
    {
        private IFileIOProvider _fileIOProvider;

        public IFileIOProvider FileIOProvider
        {
            get => _fileIOProvider;
            private set => _fileIOProvider = value;
        }

        public void SetFileIOProvider(IFileIOProvider fileIOProvider)
        {
            if (fileIOProvider == null)
            {
                throw new ArgumentNullException("fileIOProvider can not be null.");
            }

            // The provider can be set only once; a second call throws even with a non-null
            // argument.
            if (FileIOProvider != null)
            {
                throw new ArgumentException("Instance is null.");
            }

            FileIOProvider = fileIOProvider;
        }


        /// <summary>
        /// Returns a new, unopened connection that the caller opens and closes; _fileName is
        /// assigned only in Initialize.
        /// </summary>
        protected override System.Data.SQLite.SQLiteConnection GetConnection()
        {
            var csb = new System.Data.SQLite.SQLiteConnectionStringBuilder();
            csb.DataSource = _fileName;
            System.Data.SQLite.SQLiteConnection connection = new System.Data.SQLite.SQLiteConnection(csb.ConnectionString);
            return connection;
        }
    

        private bool _initialized;
        private string _fileName;

        protected override void Initialize()
        {
            if (_initialized)
            {
                return;
            }

            // Set before the provider check and reset on failure, so the call can be repeated once
            // a provider is set.
            _initialized = true;
            if (_fileIOProvider == null)
            {
                _initialized = false;
                throw new ArgumentException(Strings.FileClientDatabase_NameOfIProssessingProviderIsnull);
            }

            _fileName = Path.GetFullPath(WorkspaceSelectionViewModel.WorkspaceFilePath);
            // Opening a connection to a missing SQLite file creates an empty database, so this
            // open and close creates the file.
            if (!_fileIOProvider.FileExists(_fileName))
            {
                System.Data.SQLite.SQLiteConnection newConnection = GetConnection();
                newConnection.Open();
                newConnection.Close();
            }

            string sql = "SELECT sql FROM sqlite_Master WHERE type ='table'";
            System.Data.DataTable schemaTable = new System.Data.DataTable();
            System.Data.SQLite.SQLiteConnection connection = GetConnection();
            System.Data.SQLite.SQLiteCommand command = new System.Data.SQLite.SQLiteCommand(connection);
            command.CommandText = sql;
            // Any failure reading sqlite_master, such as a file that is not a SQLite database,
            // becomes an InvalidDataException naming the file.
            try
            {
                connection.Open();
                using (System.Data.SQLite.SQLiteDataReader reader = command.ExecuteReader())
                {
                    schemaTable.Load(reader);
                }
                connection.Close();
            }
            catch (Exception)
            {
                throw new InvalidDataException(string.Format(Strings.FileClientDatabase_DatabaseFormat, _fileName));
            }

            ExecuteNonQuery(GetDatabaseInitSql());
            ExecuteNonQuery(GetTestplansInitSql());
        }
    }
}
