using System;
using System.Data.SQLite;
using System.IO;

namespace Cascade.Model.Testplans
{
    /// <summary>
    /// The connection to the factory test plan database that every FactoryDatabaseMember reads.
    /// The file is factory.db next to the program; when it is missing it is made from the schema
    /// shipped with the program (Database/factory.sql).
    /// </summary>
    public class gXDatabaseConnection
    {
        private static gXDatabaseConnection instance;

        public static gXDatabaseConnection GetInstance()
        {
            return instance ?? (instance = new gXDatabaseConnection());
        }

        public string sqlitePath { get; set; } = Path.Combine(AppContext.BaseDirectory, "factory.db");

        public SQLiteConnection Connection { get; private set; }

        public gXDatabaseConnection GetConnection(bool readOnly)
        {
            if (!File.Exists(sqlitePath)) CreateDatabase(sqlitePath);
            Connection = new SQLiteConnection("Data Source=" + sqlitePath + ";Version=3;" + (readOnly ? "Read Only=True;" : "")).OpenAndReturn();
            return this;
        }

        /// <summary>
        /// Makes an empty database at path from the shipped schema.
        /// </summary>
        public static void CreateDatabase(string path)
        {
            string schema;
            using (var stream = typeof(gXDatabaseConnection).Assembly.GetManifestResourceStream("Cascade.Database.factory.sql"))
            using (var reader = new StreamReader(stream))
                schema = reader.ReadToEnd();
            using (var connection = new SQLiteConnection("Data Source=" + path + ";Version=3;").OpenAndReturn())
            using (var command = new SQLiteCommand(schema, connection))
                command.ExecuteNonQuery();
        }
    }
}
