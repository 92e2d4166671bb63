/*
 * Keeps owner records in a SQLite Owner table and mirrors one sync marker into the Registry
 * settings store. Subclasses supply the connection and an Initialize step, which GetOwner,
 * SaveOwner and DeleteOwner each run first. Each database step opens the connection from
 * GetConnection and closes it in a finally block. Reading returns the fields of the last row
 * loaded, saving inserts or replaces by Id, and deleting removes by Id.
 */
using System;
using System.Data;
using System.Threading.Tasks;
using Cascade.Model;
using System.Data.SQLite;

namespace Cascade.Model
{
    public abstract class OwnerDatabase
    {

        /// <summary>
        /// Runs at the start of every public operation, so it is called repeatedly and must cope
        /// with a database that is already set up.
        /// </summary>
        protected abstract void Initialize();

        /// <summary>
        /// Callers open the returned connection themselves and close it when their step is done.
        /// </summary>
        protected abstract SQLiteConnection GetConnection();


        /// <summary>
        /// IF NOT EXISTS makes this a no-op on a database that already has the table, so existing
        /// rows survive. SaveOwner never writes the Ixdalin, CreatedAt or ModifiedAt columns.
        /// </summary>
        protected string GetDatabaseInitSql()
        {
            return
                @"CREATE TABLE IF NOT EXISTS Owner
                  (Id INTEGER PRIMARY KEY AUTOINCREMENT,
                   Name TEXT,
                   Editor TEXT,
                   Company TEXT,
                   Department TEXT,
                   IxdalinMysqlDatabaseId INTEGER,
                   IxdalinMysqlDatabaseCurrentDataGuid TEXT,
                   IxdalinMysqlDatabaseCurrentDataNow TEXT,
                   CreatedAt TEXT,
                   ModifiedAt TEXT);
                    ";
        }


        /// <summary>
        /// Lays the owner schema and the DatabaseInfo version row into a database that has no
        /// DatabaseInfo yet, such as a newly created file of the given name.
        /// </summary>
        protected void ImportTestplanFile(string fileName)
        {
            // The two CREATE statements are guarded, but the INSERT below is not, so each call
            // appends one more DatabaseInfo row.
            this.ExecuteNonQuery(this.GetDatabaseInitSql());
            this.ExecuteNonQuery("CREATE TABLE IF NOT EXISTS DatabaseInfo (DBVersion INTEGER)");

            // This runs after the two ExecuteNonQuery calls, each on its own open and close cycle,
            // so both tables exist before the insert.
            SQLiteConnection connection = this.GetConnection();
            connection.Open();
            try
            {
                SQLiteCommand insertCommand = connection.CreateCommand();
                insertCommand.CommandText = "INSERT INTO DatabaseInfo (DBVersion) VALUES (@DBVersion)";
                insertCommand.Parameters.AddWithValue("@DBVersion", 1);
                insertCommand.ExecuteNonQuery();
            }
            finally
            {
                connection.Close();
            }
        }


        /// <summary>
        /// The statement takes no parameters, so callers pass complete SQL text. An exception from
        /// the statement still closes the connection and then reaches the caller.
        /// </summary>
        protected void ExecuteNonQuery(string sql)
        {
            SQLiteConnection connection = this.GetConnection();
            connection.Open();

            try
            {
                SQLiteCommand insertCommand = connection.CreateCommand();

                insertCommand.CommandText = sql;
                insertCommand.ExecuteNonQuery();
            }
            finally
            {
                connection.Close();
            }
        }


        /// <summary>
        /// If the query throws, for example on a missing table, the caller gets a blank Owner. If
        /// the table is empty, only the Registry field is filled.
        /// </summary>
        public async Task<Owner> GetOwner()
        {
            this.Initialize();

            SQLiteConnection connection = null;
            DataTable ownerTable = new DataTable();
            Owner owner = new Model.Owner();
            Registry reg;

            connection = this.GetConnection();
            connection.Open();

            try
            {
                SQLiteCommand fetchCommand = connection.CreateCommand();
                string sql = String.Format(@"SELECT Id, Name, Editor, Company, Department, IxdalinMysqlDatabaseId, IxdalinMysqlDatabaseCurrentDataGuid, IxdalinMysqlDatabaseCurrentDataNow, CreatedAt, ModifiedAt
                                             FROM Owner
                                           ");
                fetchCommand.CommandText = sql;

                SQLiteDataReader fetchDataReader = fetchCommand.ExecuteReader();
                ownerTable.Load(fetchDataReader);
            }
            catch (Exception ex)
            {
                // Returning here skips the Registry read below, so
                // IxdalinMysqlDatabaseCurrentDataNow stays unset after a failed query.
                return owner;
            }
            finally
            {
                connection.Close();
            }


            // Every row overwrites the same fields, so with several rows the last one loaded wins.
            // With zero rows, Id and the text fields keep their defaults.
            foreach (DataRow rowFound in ownerTable.Rows)
            {
                owner.Id = (long)rowFound["Id"];
                // ToString on a NULL column (DBNull) gives an empty string, so missing values come
                // back as "" rather than null.
                owner.Name = rowFound["Name"].ToString();
                owner.Editor = rowFound["Editor"].ToString();
                owner.Company = rowFound["Company"].ToString();
                owner.Department = rowFound["Department"].ToString();
            }

            reg = Registry.Instance;
            // The sync marker is read from the settings store, not the table, so the Ixdalin
            // columns in the row are never used here.
            owner.IxdalinMysqlDatabaseCurrentDataNow = reg.get_value("IxdalinMysqlDatabaseCurrentDataInitialized") as string;

            return owner;
        }


        /// <summary>
        /// The new Id that SQLite assigns on the insert path is not copied back into ow.
        /// </summary>
        public void SaveOwner(Owner ow) //ow not null!
        {
            if (ow == null) throw new ArgumentNullException(nameof(ow));

            this.Initialize();

            SQLiteConnection connection = this.GetConnection();
            connection.Open();

            try
            {
                SQLiteCommand insertCommand = connection.CreateCommand();

                insertCommand.CommandType = CommandType.Text;

                // With ow.Id = 3, INSERT OR REPLACE deletes row 3 and inserts a new one, so its
                // unlisted columns become NULL. With no Id, SQLite gives the row the next
                // AUTOINCREMENT value.
                if (ow.Id.HasValue)
                {
                    insertCommand.CommandText = @"INSERT OR REPLACE INTO Owner(Id, Name, Editor, Company, Department)
                                              VALUES (@Id, @Name, @Editor, @Company, @Department)";

                    insertCommand.Parameters.AddWithValue("@Id", ow.Id);
                }
                else
                {
                    insertCommand.CommandText = @"INSERT INTO Owner(Name, Editor, Company, Department)
                                              VALUES (@Name, @Editor, @Company, @Department)";
                }

                insertCommand.Parameters.AddWithValue("@Name", ow.Name);
                insertCommand.Parameters.AddWithValue("@Editor", ow.Editor);
                insertCommand.Parameters.AddWithValue("@Company", ow.Company);
                insertCommand.Parameters.AddWithValue("@Department", ow.Department);

                insertCommand.ExecuteNonQuery();
            }
            catch (Exception ex)
            {
                throw;
            }
            finally
            {
                connection.Close();
            }

            Registry reg = Registry.Instance;

            // This runs only after the database write above succeeded.
            reg.set_value("IxdalinMysqlDatabaseCurrentDataInitialized", ow.IxdalinMysqlDatabaseCurrentDataNow);
        }


        public void DeleteOwner(Owner ow) //ow never null
        {
            if (ow == null) throw new ArgumentNullException(nameof(ow));

            this.Initialize();

            string sql;

            //Delete Owner itself
            sql = String.Format("DELETE FROM Owner WHERE Id = {0}", ow.Id);
            this.ExecuteNonQuery(sql);
        }


    }
}
