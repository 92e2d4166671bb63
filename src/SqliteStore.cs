using System.Data.SQLite;
using Cascade.Model;

/// <summary>
/// Class for SQLite persistence.
/// </summary>
internal sealed class SqliteStore
{
    /// <summary>
    /// The connection
    /// </summary>
    public SQLiteConnection Connection;

    /// <summary>
    /// The connection filename
    /// </summary>
    private string connectionFilename;

    /// <summary>
    /// Initializes a new instance of the <see cref="SqliteStore"/> class.
    /// </summary>
    /// <param name="path">The file path.</param>
    /// <param name="create">if set to <see langword="true"/>
    /// a new file should be created.</param>
    public SqliteStore(string path, bool create)
    {
        this.connectionFilename = path;
        // The create flag does not reach the connection string, so it has no effect on whether a
        // file is made.
        this.Connection = GetConnection(create);
    }

    /// <summary>
    /// Gets the SQLite connection.
    /// </summary>
    /// <param name="create">
    /// if set to <see langword="true"/>,
    /// a new file should be created.
    /// </param>
    /// <returns>
    /// The SQLite connection.
    /// </returns>
    private SQLiteConnection GetConnection(bool create)
    {
        SQLiteConnectionStringBuilder sb;
        SQLiteConnection connection;

        sb = new SQLiteConnectionStringBuilder();

        sb.DataSource = this.connectionFilename;
        // Foreign key constraints are turned on for this connection, so inserts and deletes that
        // break a reference fail.
        sb.ForeignKeys = true;
        sb.DateTimeFormatString = DateTimeExtensions.DatabaseDateTimeFormatString;

        // The connection is returned unopened; the caller must open and dispose it.
        connection = new SQLiteConnection();
        connection.ConnectionString = sb.ConnectionString;
        return connection;
    }
}
