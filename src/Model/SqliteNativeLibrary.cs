using System;
using System.Data.SQLite;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Cascade.Model
{
    /// <summary>
    /// System.Data.SQLite calls the native SQLite as "e_sqlite3", whose build refuses a key, so a
    /// connection string with a Password (FileOwnerDatabase) would not open. Its calls are sent to
    /// sqlite3mc instead, the same SQLite with encryption, before any database is touched.
    /// </summary>
    internal static class SqliteNativeLibrary
    {
        [ModuleInitializer]
        internal static void Initialize()
        {
            NativeLibrary.SetDllImportResolver(typeof(SQLiteConnection).Assembly, (name, assembly, searchPath) =>
                name == "e_sqlite3" ? NativeLibrary.Load("sqlite3mc", assembly, searchPath) : IntPtr.Zero);
        }
    }
}
