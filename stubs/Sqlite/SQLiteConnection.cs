// Stand-in for the SQLite-net port (Alsanor.Foundation.Sqlite): table attributes and a connection to a database file over Microsoft.Data.Sqlite.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Microsoft.Data.Sqlite;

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

    /// <summary>
    /// One open database file. A row is an object of a class whose public properties are the
    /// columns; the table is named by [Table] or else by the class.
    /// </summary>
    public class SQLiteConnection : IDisposable
    {
        private readonly SqliteConnection _connection;
        private readonly object _lock = new object();

        public SQLiteConnection(string databasePath)
        {
            _connection = new SqliteConnection(new SqliteConnectionStringBuilder { DataSource = databasePath }.ToString());
            _connection.Open();
        }

        public int CreateTable<T>(CreateFlags createFlags = CreateFlags.None)
        {
            Table table = Table.Of(typeof(T));
            var columns = table.Columns.Select(c => Quote(c.Name) + " " + c.SqlType + (c == table.PrimaryKey ? " primary key not null" : string.Empty));
            // createFlags is ignored and an existing table stays as it is; SQLite-net adds columns
            // for new properties, so here an insert naming such a property fails with no such
            // column.
            return Execute("create table if not exists " + Quote(table.Name) + " (" + string.Join(", ", columns) + ")");
        }

        public int InsertOrReplace(object obj)
        {
            Table table = Table.Of(obj.GetType());
            string names = string.Join(", ", table.Columns.Select(c => Quote(c.Name)));
            string values = string.Join(", ", table.Columns.Select((c, i) => "$p" + i));
            return Execute("insert or replace into " + Quote(table.Name) + " (" + names + ") values (" + values + ")", table.Columns.Select(c => c.Property.GetValue(obj)).ToArray());
        }

        public T Find<T>(object primaryKey) where T : new()
        {
            Table table = Table.Of(typeof(T));
            lock (_lock)
            {
                using (SqliteCommand command = Command("select * from " + Quote(table.Name) + " where " + Quote(table.PrimaryKey.Name) + " = $p0", primaryKey))
                using (SqliteDataReader reader = command.ExecuteReader())
                {
                    if (!reader.Read())
                    {
                        return default(T);
                    }
                    T row = new T();
                    for (int i = 0; i < reader.FieldCount; i++)
                    {
                        Column column = table.Find(reader.GetName(i));
                        if (column != null)
                        {
                            column.Property.SetValue(row, Read(reader, i, column.Property.PropertyType));
                        }
                    }
                    return row;
                }
            }
        }

        public int Delete<T>(object primaryKey)
        {
            Table table = Table.Of(typeof(T));
            return Execute("delete from " + Quote(table.Name) + " where " + Quote(table.PrimaryKey.Name) + " = $p0", primaryKey);
        }

        public int DeleteAll<T>()
        {
            return Execute("delete from " + Quote(Table.Of(typeof(T)).Name));
        }

        public void Dispose()
        {
            _connection.Dispose();
        }

        private int Execute(string query, params object[] args)
        {
            lock (_lock)
            {
                using (SqliteCommand command = Command(query, args))
                {
                    return command.ExecuteNonQuery();
                }
            }
        }

        private SqliteCommand Command(string query, params object[] args)
        {
            SqliteCommand command = _connection.CreateCommand();
            command.CommandText = query;
            for (int i = 0; i < args.Length; i++)
            {
                command.Parameters.AddWithValue("$p" + i, args[i] ?? DBNull.Value);
            }
            return command;
        }

        private static object Read(SqliteDataReader reader, int index, Type type)
        {
            if (reader.IsDBNull(index))
            {
                return type.IsValueType ? Activator.CreateInstance(type) : null;
            }
            if (type == typeof(string))
            {
                return reader.GetString(index);
            }
            if (type == typeof(bool))
            {
                return reader.GetInt64(index) != 0;
            }
            // Enum and nullable properties throw InvalidCastException here, since
            // Convert.ChangeType cannot produce those types; SQLite-net reads both.
            return Convert.ChangeType(reader.GetValue(index), type);
        }

        private static string Quote(string name)
        {
            return "\"" + name + "\"";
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
                // Every other type, byte[] and DateTime included, gets integer here, while
                // SQLite-net declares blob, bigint or datetime for them and rejects types it does
                // not know.
                return "integer";
            }
        }
    }
}
