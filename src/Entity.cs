/*
 * The base of every entity: maps the class to its table (TableNames, else the class name), its key
 * (TableIds, else Id) and its columns (ColumnNames, else the table's own columns as the database
 * reports them, matched to same-named public properties), and reads and writes its rows through Db.
 * The mapping is read at the first database call, so building an entity in memory touches no
 * database.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;

namespace QUADARIO.KhachHang
{
    /// <summary>
    /// A table name containing a dot, such as a schema-qualified one, is used as written; any other
    /// name is passed through Bracket.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class TableNamesAttribute : Attribute
    {
        public TableNamesAttribute(string tableName)
        {
            TableName = tableName;
        }
        public string TableName { get; private set; }
    }

    /// <summary>
    /// Listed names that have no same-named writable property on the class are dropped rather than
    /// reported.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class ColumnNamesAttribute : Attribute
    {
        public ColumnNamesAttribute(params string[] columnNames)
        {
            ColumnNames = columnNames;
        }
        public string[] ColumnNames { get; private set; }
    }

    /// <summary>
    /// Left unset, IdKey is null and the key falls back to Id.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class TableIdsAttribute : Attribute
    {
        public string IdKey { get; set; }
    }

    /// <summary>
    /// T names the derived class, so each entity type gets its own copy of the static fields below
    /// and never shares a table, key or column cache; new() lets Query build rows.
    /// </summary>
    public class Entity<T> where T : Entity<T>, new()
    {
        static readonly string table = typeof(T).GetCustomAttribute<TableNamesAttribute>()?.TableName ?? typeof(T).Name;
        static readonly string key = typeof(T).GetCustomAttribute<TableIdsAttribute>()?.IdKey ?? "Id";
        /// <summary>
        /// T must have a property with the key's name, because insert, update and delete read or
        /// write it.
        /// </summary>
        static readonly PropertyInfo keyProperty = typeof(T).GetProperty(key);
        static Dictionary<string, PropertyInfo> columns;
        static Db defaultDb;

        public Entity()
        {
        }

        /// <summary>
        /// With defaults, fills each mapped property with the default its column declares.
        /// </summary>
        public Entity(bool defaults)
        {
            if (!defaults)
                return;
            foreach (IDictionary<string, object> column in SchemaColumns())
            {
                PropertyInfo property;
                // A column with no default reports null and is skipped, as is a column with no
                // mapped property.
                var value = column["COLUMN_DEFAULT"] as string;
                if (value == null || !Columns.TryGetValue((string)column["COLUMN_NAME"], out property))
                    continue;
                // Peels one wrapping pair of parentheses per pass: ((0)) becomes (0) and then 0,
                // and (N'abc') becomes N'abc'.
                while (value.StartsWith("(") && value.EndsWith(")"))
                    value = value.Substring(1, value.Length - 2);
                // Dropping the N of a Unicode literal leaves 'abc', whose quotes the Trim below
                // removes.
                if (value.StartsWith("N'"))
                    value = value.Substring(1);
                // Assign converts the text to the property type, so a default of 0 becomes the int
                // 0.
                Assign(this, property, value.Trim('\'').OrNow());
            }
        }

        static Db DefaultDb
        {
            get { return defaultDb ?? (defaultDb = new Db(null)); }
        }

        static string From
        {
            get { return table.Contains(".") ? table : table.Bracket(); }
        }

        static IEnumerable<dynamic> SchemaColumns()
        {
            // Only the part after the last dot is matched against TABLE_NAME, so same-named tables
            // in other schemas report their columns too.
            return DefaultDb.Query("SELECT COLUMN_NAME, COLUMN_DEFAULT FROM INFORMATION_SCHEMA.COLUMNS WHERE TABLE_NAME = @0", table.Split('.').Last());
        }

        static Dictionary<string, PropertyInfo> Columns
        {
            get
            {
                if (columns == null)
                {
                    // Without a ColumnNames attribute this runs the schema query once per entity
                    // type, and the result is cached for the life of the process.
                    var names = typeof(T).GetCustomAttribute<ColumnNamesAttribute>()?.ColumnNames
                        ?? SchemaColumns().Select(c => (string)c.COLUMN_NAME).ToArray();
                    // GetProperty matches names case-sensitively, so a column ten finds no
                    // property Ten; only later lookups ignore case. A name listed twice makes
                    // ToDictionary throw.
                    columns = names.Select(n => typeof(T).GetProperty(n)).Where(p => p != null && p.CanWrite)
                        .ToDictionary(p => p.Name, StringComparer.OrdinalIgnoreCase);
                }
                return columns;
            }
        }

        static IEnumerable<PropertyInfo> Values
        {
            // The key is left out of insert column lists and update SET lists.
            get { return Columns.Values.Where(p => p != keyProperty); }
        }

        static string Where(string where)
        {
            return where.IsNullOrEmpty() ? "" : " WHERE " + where;
        }

        static void Assign(object item, PropertyInfo property, object value)
        {
            // Null and DBNull leave the property as it was, so a NULL column keeps whatever value
            // the constructor gave it.
            if (value == null || value is DBNull)
                return;
            var type = Nullable.GetUnderlyingType(property.PropertyType) ?? property.PropertyType;
            // Converts only when the value is not already the target type: a long 5 read for an
            // int? property becomes the int 5, and an unconvertible value makes ChangeType throw.
            if (!type.IsInstanceOfType(value))
                value = Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
            property.SetValue(item, value);
        }

        public virtual int Insert()
        {
            // The Transacted methods take a Db from the caller, so several writes can share one;
            // these three use the default.
            return TransactedInsert(DefaultDb);
        }

        public virtual void Update()
        {
            TransactedUpdate(DefaultDb);
        }

        public virtual void Delete()
        {
            TransactedDelete(DefaultDb);
        }

        /// <summary>
        /// Writes every mapped column but the key, which the database generates and which is then
        /// stored on the entity.
        /// </summary>
        public int TransactedInsert(Db db)
        {
            var names = new StringBuilder();
            var values = new StringBuilder();
            var parms = new List<object>();
            foreach (var property in Values)
            {
                names.Append(property.Name.Bracket() + ", ");
                // Placeholders follow column order: with columns A and B the SQL gets @0 and @1,
                // matching parms by index.
                values.Append("@" + parms.Count + ", ");
                parms.Add(property.GetValue(this));
            }
            var id = Convert.ToInt32(db.Scalar("INSERT INTO " + From + " (" + names.TrimEnd() + ") VALUES (" + values.TrimEnd() + "); SELECT SCOPE_IDENTITY()", parms.ToArray()));
            // Only int keys are stored back; for any other key type the id is returned but the
            // property is left alone.
            if (keyProperty.PropertyType == typeof(int) || keyProperty.PropertyType == typeof(int?))
                keyProperty.SetValue(this, id);
            return id;
        }

        public void TransactedUpdate(Db db)
        {
            var sets = new StringBuilder();
            var parms = new List<object>();
            foreach (var property in Values)
            {
                sets.Append(property.Name.Bracket() + " = @" + parms.Count + ", ");
                parms.Add(property.GetValue(this));
            }
            // The key goes last, so with three value columns the SET list uses @0 to @2 and the
            // WHERE uses @3.
            parms.Add(keyProperty.GetValue(this));
            db.Execute("UPDATE " + From + " SET " + sets.TrimEnd() + " WHERE " + key.Bracket() + " = @" + (parms.Count - 1), parms.ToArray());
        }

        public void TransactedDelete(Db db)
        {
            db.Execute("DELETE FROM " + From + " WHERE " + key.Bracket() + " = @0", keyProperty.GetValue(this));
        }

        public T Single(int? id)
        {
            // Asks for TOP 1 and yields null when no row matches.
            return All(key.Bracket() + " = @0", null, 1, id).FirstOrDefault();
        }

        public T Single(string where = null, params object[] parms)
        {
            return All(where, null, 1, parms).FirstOrDefault();
        }

        /// <summary>
        /// Its callers pass a where clause such as "Id IN (1,2)".
        /// </summary>
        public IEnumerable<T> All(string ids)
        {
            return All(ids, null, 0);
        }

        public IEnumerable<T> All(string where = null, string orderBy = null, int top = 0, params object[] parms)
        {
            // A top of 0 or less adds no TOP, so every matching row is returned.
            return Query("SELECT " + (top > 0 ? "TOP " + top + " " : "") + "* FROM " + From + Where(where)
                + (orderBy.IsNullOrEmpty() ? "" : " ORDER BY " + orderBy), parms);
        }

        /// <summary>
        /// Page counted from 0, ordered by orderBy or else by the key.
        /// </summary>
        public IEnumerable<T> Paged(out int totalRows, string where = null, string orderBy = null, int page = 0, int pageSize = 20, params object[] parms)
        {
            // Counted by a separate query with the same filter and parameters, ignoring paging.
            totalRows = Count(where, parms);
            // OFFSET needs an ORDER BY, hence the key default; page 2 with pageSize 20 skips 40
            // rows and fetches the next 20.
            return Query("SELECT * FROM " + From + Where(where) + " ORDER BY " + (orderBy.IsNullOrEmpty() ? key.Bracket() : orderBy)
                + " OFFSET " + page * pageSize + " ROWS FETCH NEXT " + pageSize + " ROWS ONLY", parms);
        }

        public object Scalar(string operation, string column, string where = null, params object[] parms)
        {
            // operation and column are inserted as SQL text; only the where values travel as
            // parameters.
            return DefaultDb.Scalar("SELECT " + operation + "(" + column + ") FROM " + From + Where(where), parms);
        }

        public int Count(string where = null, params object[] parms)
        {
            return Convert.ToInt32(Scalar("COUNT", "*", where, parms));
        }

        public object Max(string column = null, string where = null, params object[] parms)
        {
            // With no column, MAX runs over the key and gives the highest Id.
            return Scalar("MAX", (column ?? key).Bracket(), where, parms);
        }

        public object Min(string column = null, string where = null, params object[] parms)
        {
            return Scalar("MIN", (column ?? key).Bracket(), where, parms);
        }

        public object Sum(string column, string where = null, params object[] parms)
        {
            return Scalar("SUM", column.Bracket(), where, parms);
        }

        /// <summary>
        /// Runs the SQL and maps each row's columns to the same-named mapped properties.
        /// </summary>
        public IEnumerable<T> Query(string sql, params object[] parms)
        {
            var result = new List<T>();
            // Rows are copied into a list, so enumerating the result twice does not run the query
            // again.
            foreach (IDictionary<string, object> row in DefaultDb.Query(sql, parms))
            {
                var item = new T();
                foreach (var field in row)
                {
                    PropertyInfo property;
                    // Row columns with no mapped property, such as join aliases, are ignored.
                    if (Columns.TryGetValue(field.Key, out property))
                        Assign(item, property, field.Value);
                }
                result.Add(item);
            }
            return result;
        }

        public void Execute(string sql, params object[] parms)
        {
            DefaultDb.Execute(sql, parms);
        }
    }
}
