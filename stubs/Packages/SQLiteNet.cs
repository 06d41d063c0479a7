// Stand-in for SQLite.Net-PCL: the members the data layer calls, doing the work on a SQLite file
// through Microsoft.Data.Sqlite. A class maps to a table of its name, and each writable property
// of a primitive type or string to a column.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Microsoft.Data.Sqlite;
using SQLite.Net.Attributes;
using SQLite.Net.Interop;

namespace SQLite.Net.Interop
{
    public interface ISQLitePlatform
    {
    }
}

namespace SQLite.Net.Platform.Generic
{
    /// <summary>The platform the host hands in; Microsoft.Data.Sqlite finds the native library.</summary>
    public class SQLitePlatformGeneric : ISQLitePlatform
    {
    }
}

namespace SQLite.Net.Attributes
{
    [AttributeUsage(AttributeTargets.Property)]
    public class PrimaryKeyAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Property)]
    public class AutoIncrementAttribute : Attribute
    {
    }
}

namespace SQLite.Net
{
    public class SQLiteConnection : IDisposable
    {
        readonly SqliteConnection connection;

        /// <summary>
        /// The platform argument is ignored; SQLite.Net's connection makes its native calls through
        /// it.
        /// </summary>
        public SQLiteConnection(ISQLitePlatform platform, string databasePath)
        {
            connection = new SqliteConnection("Data Source=" + databasePath);
            connection.Open();
        }

        static PropertyInfo[] Columns(Type type)
        {
            // Only writable primitive and string properties become columns, so DateTime, enum or
            // nullable properties are skipped, which SQLite.Net would store.
            return type.GetProperties().Where(p => p.CanWrite && (p.PropertyType.IsPrimitive || p.PropertyType == typeof(string))).ToArray();
        }

        static PropertyInfo Key(Type type)
        {
            return Columns(type).Single(p => p.IsDefined(typeof(PrimaryKeyAttribute)));
        }

        int Execute(string sql, IEnumerable<object> values)
        {
            return Command(sql, values).ExecuteNonQuery();
        }

        SqliteCommand Command(string sql, IEnumerable<object> values)
        {
            var command = connection.CreateCommand();
            command.CommandText = sql;
            var i = 0;
            foreach (var value in values)
            {
                command.Parameters.AddWithValue("@p" + i++, value ?? DBNull.Value);
            }
            return command;
        }

        public int CreateTable<T>()
        {
            var columns = Columns(typeof(T)).Select(p => "\"" + p.Name + "\" "
                + (p.PropertyType == typeof(string) ? "TEXT" : p.PropertyType == typeof(double) || p.PropertyType == typeof(float) ? "REAL" : "INTEGER")
                + (p.IsDefined(typeof(PrimaryKeyAttribute)) ? " PRIMARY KEY" : "")
                + (p.IsDefined(typeof(AutoIncrementAttribute)) ? " AUTOINCREMENT" : ""));
            // An existing table is kept as it is; SQLite.Net's CreateTable also adds columns a
            // class has gained.
            return Execute("CREATE TABLE IF NOT EXISTS \"" + typeof(T).Name + "\" (" + string.Join(", ", columns) + ")", new object[0]);
        }

        public int Insert(object obj)
        {
            var type = obj.GetType();
            var columns = Columns(type).Where(p => !p.IsDefined(typeof(AutoIncrementAttribute))).ToArray();
            var count = Execute("INSERT INTO \"" + type.Name + "\" (" + string.Join(", ", columns.Select(p => "\"" + p.Name + "\""))
                + ") VALUES (" + string.Join(", ", columns.Select((p, i) => "@p" + i)) + ")", columns.Select(p => p.GetValue(obj)));
            var key = Key(type);
            if (key.IsDefined(typeof(AutoIncrementAttribute)))
            {
                key.SetValue(obj, Convert.ChangeType(Command("SELECT last_insert_rowid()", new object[0]).ExecuteScalar(), key.PropertyType));
            }
            return count;
        }

        public int Update(object obj)
        {
            var type = obj.GetType();
            var key = Key(type);
            var columns = Columns(type).Where(p => p != key).ToArray();
            return Execute("UPDATE \"" + type.Name + "\" SET " + string.Join(", ", columns.Select((p, i) => "\"" + p.Name + "\" = @p" + i))
                + " WHERE \"" + key.Name + "\" = @p" + columns.Length, columns.Select(p => p.GetValue(obj)).Concat(new[] { key.GetValue(obj) }));
        }

        public int DeleteAll<T>()
        {
            return Execute("DELETE FROM \"" + typeof(T).Name + "\"", new object[0]);
        }

        /// <summary>
        /// Reads every row into a list at once, where SQLite.Net returns a TableQuery that queries
        /// when enumerated.
        /// </summary>
        public List<T> Table<T>() where T : new()
        {
            var columns = Columns(typeof(T));
            var rows = new List<T>();
            using (var reader = Command("SELECT " + string.Join(", ", columns.Select(p => "\"" + p.Name + "\"")) + " FROM \"" + typeof(T).Name + "\"", new object[0]).ExecuteReader())
            {
                while (reader.Read())
                {
                    var row = new T();
                    for (var i = 0; i < columns.Length; i++)
                    {
                        if (!reader.IsDBNull(i))
                        {
                            columns[i].SetValue(row, Convert.ChangeType(reader.GetValue(i), columns[i].PropertyType));
                        }
                    }
                    rows.Add(row);
                }
            }
            return rows;
        }

        public void Dispose()
        {
            connection.Dispose();
        }
    }
}
