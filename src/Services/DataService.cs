namespace LocalizalosApp.Services
{
    using System.IO;
    using System.Linq;
    using LocalizalosApp.Interfaces;
    using LocalizalosApp.Models;
    using SQLite.Net;
    using Xamarin.Forms;

    /// <summary>
    /// The local store: one SQLite file in the platform's folder, opened for each call.
    /// </summary>
    public class DataService
    {
        SQLiteConnection Open()
        {
            var config = DependencyService.Get<IConfig>();
            var connection = new SQLiteConnection(config.Platform, Path.Combine(config.DirectoryDB, "Localizalos.db3"));
            connection.CreateTable<Empleado>();
            connection.CreateTable<Parameter>();
            connection.CreateTable<Punchado>();
            return connection;
        }

        /// <summary>
        /// The first row of T, or null. Related rows are never read, so withChildren changes nothing.
        /// </summary>
        public T First<T>(bool withChildren) where T : new()
        {
            using (var connection = Open())
            {
                return connection.Table<T>().FirstOrDefault();
            }
        }

        public void Insert<T>(T model)
        {
            using (var connection = Open())
            {
                connection.Insert(model);
            }
        }

        public void Update<T>(T model)
        {
            using (var connection = Open())
            {
                connection.Update(model);
            }
        }

        /// <summary>
        /// Removes every row of T; the model passed only names the table.
        /// </summary>
        public void DeleteAll<T>(T model)
        {
            using (var connection = Open())
            {
                connection.DeleteAll<T>();
            }
        }

        public void DeleteAllAndInsert<T>(T model)
        {
            using (var connection = Open())
            {
                connection.DeleteAll<T>();
                connection.Insert(model);
            }
        }
    }
}
