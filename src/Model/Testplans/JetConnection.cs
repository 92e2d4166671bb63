using System.Data;
using System.Data.OleDb;

namespace Cascade.Model.Testplans
{
    /// <summary>
    /// Reads a worksheet of an Excel plan file through the Jet/ACE OLE DB provider (Windows).
    /// </summary>
    public static class JetConnection
    {
        public static DataTable GetDataTable(string path, string sheet)
        {
            return ExecuteQuery(path, "SELECT * FROM [" + sheet + "]");
        }

        public static DataTable ExecuteQuery(string path, string sql)
        {
            var table = new DataTable();
            string connection = "Provider=Microsoft.ACE.OLEDB.12.0;Data Source=" + path + ";Extended Properties=\"Excel 12.0;HDR=YES\"";
            using (var adapter = new OleDbDataAdapter(sql, connection))
            {
                adapter.Fill(table);
            }
            return table;
        }
    }
}
