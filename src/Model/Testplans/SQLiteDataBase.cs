using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.Threading.Tasks;

namespace Cascade.Model.Testplans
{
    /// <summary>
    /// Queries on the factory database (gXDatabaseConnection) for the makers whose tables are
    /// kept per maker database.
    /// </summary>
    public static class SQLiteDataBase
    {
        /// <summary>
        /// The suffix that names a maker database's own tables, e.g. Injectors_BoschNew; none for
        /// the shared tables.
        /// </summary>
        public static string DataBaseTableNames(string database)
        {
            return string.IsNullOrEmpty(database) ? "" : "_" + database;
        }

        public static async Task<DataTable> LoadDataTableAsync(string sql, IEnumerable<SQLiteParameter> parameters)
        {
            var table = new DataTable();
            table.Locale = System.Globalization.CultureInfo.InvariantCulture;
            SQLiteConnection connection = gXDatabaseConnection.GetInstance().GetConnection(true).Connection;
            using (connection)
            using (var command = new SQLiteCommand(sql, connection))
            {
                if (parameters != null)
                {
                    foreach (SQLiteParameter parameter in parameters) command.Parameters.Add(parameter);
                }
                await Task.Run(() => new SQLiteDataAdapter(command).Fill(table));
            }
            return table;
        }
    }
}
