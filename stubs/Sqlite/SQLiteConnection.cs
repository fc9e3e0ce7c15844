// Stand-in for the SQLite-net port (Alsanor.Foundation.Sqlite): table attributes and a connection to a database file through the system's SQLite library.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;

namespace Alsanor.Foundation.Sqlite
{
    [AttributeUsage(AttributeTargets.Class)]
    public class TableAttribute : Attribute
    {
        public TableAttribute(string name)
        {
            Name = name;
        }

        public string Name { get; set; }
    }

    [AttributeUsage(AttributeTargets.Property)]
    public class PrimaryKeyAttribute : Attribute
    {
    }

    public class SQLiteException : Exception
    {
        public SQLiteException(string message)
            : base(message)
        {
        }
    }

    /// <summary>
    /// One open database file. A row is an object of a class whose public properties are the
    /// columns; the table is named by [Table] or else by the class.
    /// </summary>
    public class SQLiteConnection : IDisposable
    {
        private const int SQLITE_OK = 0;
        private const int SQLITE_ROW = 100;
        private const int SQLITE_DONE = 101;
        private const int SQLITE_INTEGER = 1;
        private const int SQLITE_FLOAT = 2;
        private const int SQLITE_NULL = 5;
        private const int OPEN_READWRITE = 0x2;
        private const int OPEN_CREATE = 0x4;
        private const int OPEN_FULLMUTEX = 0x10000;
        private static readonly IntPtr SQLITE_TRANSIENT = new IntPtr(-1);

        private IntPtr _handle;
        private readonly object _lock = new object();

        public SQLiteConnection(string databasePath)
        {
            DatabasePath = databasePath;
            int result = sqlite3_open_v2(Utf8(databasePath), out _handle, OPEN_READWRITE | OPEN_CREATE | OPEN_FULLMUTEX, IntPtr.Zero);
            if (result != SQLITE_OK)
            {
                throw new SQLiteException("Could not open database file " + databasePath + " (" + result + ")");
            }
        }

        public string DatabasePath { get; private set; }

        public int CreateTable<T>(CreateFlags createFlags = CreateFlags.None)
        {
            Table table = Table.Of(typeof(T));
            var columns = table.Columns.Select(c => Quote(c.Name) + " " + c.SqlType + (c == table.PrimaryKey ? " primary key not null" : string.Empty));
            return Execute("create table if not exists " + Quote(table.Name) + " (" + string.Join(", ", columns) + ")");
        }

        public int InsertOrReplace(object obj)
        {
            Table table = Table.Of(obj.GetType());
            string names = string.Join(", ", table.Columns.Select(c => Quote(c.Name)));
            string values = string.Join(", ", table.Columns.Select(c => "?"));
            return Execute("insert or replace into " + Quote(table.Name) + " (" + names + ") values (" + values + ")", table.Columns.Select(c => c.Property.GetValue(obj)).ToArray());
        }

        public T Find<T>(object primaryKey) where T : new()
        {
            Table table = Table.Of(typeof(T));
            return Query<T>("select * from " + Quote(table.Name) + " where " + Quote(table.PrimaryKey.Name) + " = ?", primaryKey).FirstOrDefault();
        }

        public int Delete<T>(object primaryKey)
        {
            Table table = Table.Of(typeof(T));
            return Execute("delete from " + Quote(table.Name) + " where " + Quote(table.PrimaryKey.Name) + " = ?", primaryKey);
        }

        public int DeleteAll<T>()
        {
            return Execute("delete from " + Quote(Table.Of(typeof(T)).Name));
        }

        public int Execute(string query, params object[] args)
        {
            lock (_lock)
            {
                IntPtr statement = Prepare(query, args);
                try
                {
                    int result = sqlite3_step(statement);
                    if (result != SQLITE_DONE && result != SQLITE_ROW)
                    {
                        throw Error(query);
                    }
                    return sqlite3_changes(_handle);
                }
                finally
                {
                    sqlite3_finalize(statement);
                }
            }
        }

        public List<T> Query<T>(string query, params object[] args) where T : new()
        {
            Table table = Table.Of(typeof(T));
            var rows = new List<T>();
            lock (_lock)
            {
                IntPtr statement = Prepare(query, args);
                try
                {
                    int result;
                    while ((result = sqlite3_step(statement)) == SQLITE_ROW)
                    {
                        T row = new T();
                        for (int i = 0; i < sqlite3_column_count(statement); i++)
                        {
                            Column column = table.Find(Marshal.PtrToStringUTF8(sqlite3_column_name(statement, i)));
                            if (column != null)
                            {
                                column.Property.SetValue(row, Read(statement, i, column.Property.PropertyType));
                            }
                        }
                        rows.Add(row);
                    }
                    if (result != SQLITE_DONE)
                    {
                        throw Error(query);
                    }
                }
                finally
                {
                    sqlite3_finalize(statement);
                }
            }
            return rows;
        }

        public void Close()
        {
            lock (_lock)
            {
                if (_handle != IntPtr.Zero)
                {
                    sqlite3_close_v2(_handle);
                    _handle = IntPtr.Zero;
                }
            }
        }

        public void Dispose()
        {
            Close();
        }

        private IntPtr Prepare(string query, object[] args)
        {
            IntPtr statement;
            if (sqlite3_prepare_v2(_handle, Utf8(query), -1, out statement, IntPtr.Zero) != SQLITE_OK)
            {
                throw Error(query);
            }
            for (int i = 0; i < args.Length; i++)
            {
                object value = args[i];
                if (value == null)
                {
                    sqlite3_bind_null(statement, i + 1);
                }
                else if (value is string)
                {
                    byte[] text = Encoding.UTF8.GetBytes((string)value);
                    sqlite3_bind_text(statement, i + 1, text, text.Length, SQLITE_TRANSIENT);
                }
                else if (value is float || value is double)
                {
                    sqlite3_bind_double(statement, i + 1, Convert.ToDouble(value));
                }
                else
                {
                    sqlite3_bind_int64(statement, i + 1, Convert.ToInt64(value));
                }
            }
            return statement;
        }

        private static object Read(IntPtr statement, int index, Type type)
        {
            int columnType = sqlite3_column_type(statement, index);
            if (columnType == SQLITE_NULL)
            {
                return type.IsValueType ? Activator.CreateInstance(type) : null;
            }
            if (type == typeof(string))
            {
                IntPtr text = sqlite3_column_text(statement, index);
                return Marshal.PtrToStringUTF8(text, sqlite3_column_bytes(statement, index));
            }
            if (type == typeof(bool))
            {
                return sqlite3_column_int64(statement, index) != 0;
            }
            if (columnType == SQLITE_FLOAT)
            {
                return Convert.ChangeType(sqlite3_column_double(statement, index), type);
            }
            return Convert.ChangeType(sqlite3_column_int64(statement, index), type);
        }

        private SQLiteException Error(string query)
        {
            return new SQLiteException(Marshal.PtrToStringUTF8(sqlite3_errmsg(_handle)) + " in: " + query);
        }

        private static string Quote(string name)
        {
            return "\"" + name + "\"";
        }

        private static byte[] Utf8(string s)
        {
            return Encoding.UTF8.GetBytes(s + "\0");
        }

        private class Column
        {
            public PropertyInfo Property;
            public string Name;
            public string SqlType;
        }

        private class Table
        {
            private static readonly Dictionary<Type, Table> _tables = new Dictionary<Type, Table>();

            public string Name;
            public List<Column> Columns;
            public Column PrimaryKey;

            public static Table Of(Type type)
            {
                lock (_tables)
                {
                    Table table;
                    if (!_tables.TryGetValue(type, out table))
                    {
                        var attribute = type.GetCustomAttribute<TableAttribute>();
                        table = new Table { Name = attribute != null ? attribute.Name : type.Name, Columns = new List<Column>() };
                        foreach (PropertyInfo property in type.GetProperties(BindingFlags.Public | BindingFlags.Instance))
                        {
                            if (!property.CanRead || !property.CanWrite)
                            {
                                continue;
                            }
                            var column = new Column { Property = property, Name = property.Name, SqlType = SqlType(property.PropertyType) };
                            table.Columns.Add(column);
                            if (property.GetCustomAttribute<PrimaryKeyAttribute>() != null)
                            {
                                table.PrimaryKey = column;
                            }
                        }
                        _tables[type] = table;
                    }
                    return table;
                }
            }

            public Column Find(string name)
            {
                return Columns.FirstOrDefault(c => string.Equals(c.Name, name, StringComparison.OrdinalIgnoreCase));
            }

            private static string SqlType(Type type)
            {
                if (type == typeof(string))
                {
                    return "varchar";
                }
                if (type == typeof(float) || type == typeof(double))
                {
                    return "float";
                }
                return "integer";
            }
        }

        [DllImport("sqlite3")]
        private static extern int sqlite3_open_v2(byte[] filename, out IntPtr db, int flags, IntPtr vfs);

        [DllImport("sqlite3")]
        private static extern int sqlite3_close_v2(IntPtr db);

        [DllImport("sqlite3")]
        private static extern int sqlite3_prepare_v2(IntPtr db, byte[] sql, int numBytes, out IntPtr statement, IntPtr tail);

        [DllImport("sqlite3")]
        private static extern int sqlite3_step(IntPtr statement);

        [DllImport("sqlite3")]
        private static extern int sqlite3_finalize(IntPtr statement);

        [DllImport("sqlite3")]
        private static extern int sqlite3_changes(IntPtr db);

        [DllImport("sqlite3")]
        private static extern IntPtr sqlite3_errmsg(IntPtr db);

        [DllImport("sqlite3")]
        private static extern int sqlite3_bind_null(IntPtr statement, int index);

        [DllImport("sqlite3")]
        private static extern int sqlite3_bind_text(IntPtr statement, int index, byte[] value, int numBytes, IntPtr destructor);

        [DllImport("sqlite3")]
        private static extern int sqlite3_bind_int64(IntPtr statement, int index, long value);

        [DllImport("sqlite3")]
        private static extern int sqlite3_bind_double(IntPtr statement, int index, double value);

        [DllImport("sqlite3")]
        private static extern int sqlite3_column_count(IntPtr statement);

        [DllImport("sqlite3")]
        private static extern IntPtr sqlite3_column_name(IntPtr statement, int index);

        [DllImport("sqlite3")]
        private static extern int sqlite3_column_type(IntPtr statement, int index);

        [DllImport("sqlite3")]
        private static extern IntPtr sqlite3_column_text(IntPtr statement, int index);

        [DllImport("sqlite3")]
        private static extern int sqlite3_column_bytes(IntPtr statement, int index);

        [DllImport("sqlite3")]
        private static extern long sqlite3_column_int64(IntPtr statement, int index);

        [DllImport("sqlite3")]
        private static extern double sqlite3_column_double(IntPtr statement, int index);
    }
}
