/*
 * Client records are stored in a SQLite Clients table and read back as Client objects, while
 * subclasses supply the connection and the setup step. Every public operation first calls
 * FixColumns, which runs Initialize and then purges blank-named clients that no test plan
 * references, so each read or write sees the table without them. Each call opens its own
 * connection from GetConnection and closes it in a finally block. Rows are copied into a DataTable
 * while the connection is open and turned into Client objects after it closes.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.Threading.Tasks;

namespace Cascade.Model
{
    public abstract class ClientDatabase
    {
        protected abstract void Initialize();
        protected abstract SQLiteConnection GetConnection();

        /// <summary>
        /// Only Name is required. ClientID is assigned by SQLite when a row is inserted, and
        /// SaveClient relies on that by leaving the ID out of its INSERT.
        /// </summary>
        protected string GetDatabaseInitSql()
        {
            return  "CREATE TABLE IF NOT EXISTS Clients ( "
                    + "ClientID INTEGER PRIMARY KEY AUTOINCREMENT, "
                    + "Name TEXT NOT NULL, "
                    + "Phone TEXT, "
                    + "Email TEXT, "
                    + "CarNumber TEXT )";
        }

        /// <summary>
        /// The test plans that use a client; FixColumns reads only their clientId.
        /// </summary>
        protected string GetTestplansInitSql()
        {
            return "CREATE TABLE IF NOT EXISTS testplans ( clientId INTEGER )";
        }

        /// <summary>
        /// Opens the connection for just this statement and closes it even if the statement throws,
        /// so callers never manage the connection themselves.
        /// </summary>
        protected void ExecuteNonQuery(string sql)
        {
            SQLiteConnection conn = GetConnection();
            conn.Open();
            try
            {
                SQLiteCommand cmd = new SQLiteCommand(conn);
                cmd.CommandText = sql;
                cmd.ExecuteNonQuery();
            }
            finally
            {
                conn.Close();
            }
        }

        /// <summary>
        /// A null, empty or whitespace search returns every client. Otherwise the term is wrapped
        /// in % wildcards, so "mei" matches "Meier" and "Smeik", and the results are sorted by Name
        /// either way.
        /// </summary>
        public IList<Client> GetClients(string searchString)
        {
            FixColumns();
            SQLiteConnection conn = GetConnection();
            conn.Open();
            DataTable dt = new DataTable();
            try
            {
                string sql =    "SELECT * " 
                                + "FROM Clients ";

                if (!String.IsNullOrWhiteSpace(searchString))
                    sql += "WHERE Name LIKE @search ";

                sql += "ORDER BY Name";

                var cmd = new SQLiteCommand(sql, conn);
                // The parameter is added under the same condition that added the WHERE clause, so
                // the SQL and its parameters always agree.
                if (!String.IsNullOrWhiteSpace(searchString))
                    cmd.Parameters.AddWithValue("@search", "%" + searchString + "%");

                var reader = cmd.ExecuteReader();
                // Load copies all rows before the finally block closes the connection, so the
                // mapping below runs on data already in memory.
                dt.Load(reader);
            }
            finally 
            {
                conn.Close();
            }
            var result = new List<Client>();
            foreach (DataRow dr in dt.Rows)
            {
                // ClientID is read as a 64-bit SQLite integer. Empty Phone, Email or CarNumber
                // columns hold DBNull, whose ToString gives an empty string rather than null.
                var client = new Client
                        {
                            Id             = (long)dr["ClientID"],
                            Name           = dr["Name"].ToString(),
                            Phone          = dr["Phone"].ToString(),
                            Email          = dr["Email"].ToString(),
                            CarNumber      = dr["CarNumber"].ToString(),
                        };
                result.Add(client);
            }
            return result;
        }

        void FixColumns()
        {
           // Initialize comes first, because the delete below reads from both Clients and
           // testplans.
           Initialize();
           // Deletes clients whose name is empty or only spaces, but only when no testplans row
           // refers to them. NULL names are excluded explicitly; the schema forbids them anyway.
           ExecuteNonQuery("DELETE From Clients Where Clients.Name is not null and trim(Clients.Name)='' and (select count(*) from testplans t where t.clientId = Clients.ClientID) = 0;");
        }

        public async Task<IList<Client>> GetClientsAsync(string searchString)
        {
            FixColumns();
            SQLiteConnection conn = GetConnection();
            DataTable dt = new DataTable();
            // The query and its parameters are prepared as in GetClients. Only opening the
            // connection and running the reader are asynchronous.
            await conn.OpenAsync();
            try
            {
                var cmd = new SQLiteCommand(conn);
                string sql = "SELECT * " +"FROM Clients ";
                cmd.CommandType = CommandType.Text;

                if (!String.IsNullOrWhiteSpace(searchString))
                    sql += "WHERE Name LIKE @search ";

                sql += "ORDER BY Name";
                cmd.CommandText = sql;

                if (!String.IsNullOrWhiteSpace(searchString))
                    cmd.Parameters.AddWithValue("@search", "%" + searchString + "%");

                // The blocking read runs on a thread pool thread. The connection stays open until
                // this task is awaited, because the finally block runs only after that.
                await Task.Run(() =>
                {
                    try
                    {
                        var reader = cmd.ExecuteReader();
                        dt.Load(reader);
                    }
                    catch (Exception)
                    {
                        // A failed read is logged and Initialize is run, and the exception is not
                        // rethrown. The method then goes on with whatever rows the table holds,
                        // often none.
                        var logger = DebugLogger.GetLogger();
                        logger.Error("Fehler bei 'GetClientsAsync'");
                        Initialize();
                    }
                });
            }
            finally
            {
                conn.Close();
            }
            var result = new List<Client>();
            foreach (DataRow dr in dt.Rows)
            {
                var client = new Client();
                client.Id = (long)dr["ClientID"];
                client.Name = dr["Name"].ToString();
                client.Phone = dr["Phone"].ToString();
                client.Email = dr["Email"].ToString();
                client.CarNumber = dr["CarNumber"].ToString();
                result.Add(client);
            }
            return result;
        }

        public void SaveClient(Client client)
        {
            if (client is null)
                throw new ArgumentNullException(nameof(client));
            FixColumns();

            var conn = GetConnection();
            conn.Open();
            try
            {
                var cmd = new SQLiteCommand(conn);
                cmd.CommandType = CommandType.Text;
                // A null Id means a new record and is inserted; otherwise the row with that
                // ID is updated, and an unknown ID changes nothing.
                if (client.Id is null)
                {
                    cmd.CommandText = "INSERT INTO Clients "
                                    + "(Name, Phone, Email, CarNumber) "
                                    + "VALUES (@Name, @Phone, @Email, @CarNumber)";
                }
                else
                {
                    cmd.CommandText = "UPDATE Clients "
                                    + "SET Name = @Name "
                                    + ",Phone = @Phone "
                                    + ",Email = @Email "
                                    + ",CarNumber = @CarNumber "
                                    + "WHERE ClientID = @ClientID";

                    // ClientID is added only for updates, because the INSERT text has no @ClientID
                    // placeholder.
                    cmd.Parameters.AddWithValue("@ClientID", client.Id);
                }
                cmd.Parameters.AddWithValue("@Name", client.Name);
                cmd.Parameters.AddWithValue("@Phone", client.Phone);
                cmd.Parameters.AddWithValue("@Email", client.Email);
                cmd.Parameters.AddWithValue("@CarNumber", client.CarNumber);
                // The new ClientID is not read back, so after an insert the caller's Client still
                // has a null Id.
                cmd.ExecuteNonQuery();
            }
            finally { conn.Close(); }
        }

        public void DeleteClient(Client client)
        {
            if (client is null)
                throw new ArgumentNullException(nameof(client));

            // For example, Id 42 builds "delete from Clients where ClientID = 42". The value is
            // written into the SQL text directly and not passed as a parameter.
            FixColumns();
            // With a null Id the condition compares against nothing and the statement is not
            // a valid delete.
            string sql = $"delete from Clients where ClientID = {client.Id}";
            ExecuteNonQuery(sql);
        }

        /// <summary>
        /// The name must match exactly, with no wildcards. When several clients share the name,
        /// ExecuteScalar returns the ID from the first row SQLite yields.
        /// </summary>
        public long? GetClientIdByName(string name)
        {
            // This check runs before FixColumns, so a blank name throws without touching the
            // database.
            if (String.IsNullOrWhiteSpace(name))
                throw new ArgumentException("Name muss angegeben werden.", "name");

            FixColumns();
            var conn = GetConnection();
            conn.Open();
            try
            {
                var cmd = new SQLiteCommand(conn);
                cmd.CommandType = CommandType.Text;
                cmd.CommandText = "SELECT ClientID FROM Clients WHERE Name=@name";
                cmd.Parameters.AddWithValue("@name", name);
                // The pattern match skips a null result, which means no row matched, and control
                // falls through to return null after the connection closes.
                if (cmd.ExecuteScalar() is object o)
                {
                    return (long?)o;
                }
            }
            finally { conn.Close(); }
            return null;
        }
    }
}
