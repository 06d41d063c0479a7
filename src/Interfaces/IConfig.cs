/*
 * Supplies the database directory and the SQLite.Net platform object that opening a database
 * connection needs.
 */
using SQLite.Net.Interop;

namespace LocalizalosApp.Interfaces
{
    public interface IConfig
    {
        string DirectoryDB { get; }
        ISQLitePlatform Platform { get; }
    }
}
