/*
 * Stands in for SQL Server: the command of the SQLite-backed provider. Before SQLite runs it, it
 * translates only the T-SQL that QUADARIO.KhachHang sends, and its reader hands back INTEGER values
 * as Int32, as SQL Server's int columns do.
 */
using System;
using System.Collections;
using System.Data;
using System.Data.Common;
using System.Text.RegularExpressions;
using Mono.Data.Sqlite;

namespace SqlServerStandIn
{
    class StandInCommand : DbCommand
    {
        const RegexOptions Options = RegexOptions.IgnoreCase | RegexOptions.Singleline;
        readonly SqliteCommand inner = new SqliteCommand();

        public override string CommandText { get; set; }
        /// <summary>
        /// CommandTimeout and CommandType are only stored, never handed to SQLite, so a timeout or
        /// CommandType.StoredProcedure has no effect here, unlike SqlCommand, which honours both.
        /// </summary>
        public override int CommandTimeout { get; set; }
        public override CommandType CommandType { get; set; }
        public override UpdateRowSource UpdatedRowSource { get; set; }
        public override bool DesignTimeVisible { get; set; }
        protected override DbConnection DbConnection { get; set; }
        /// <summary>
        /// The Transaction set here is ignored, because Ready always runs on the connection's
        /// shared transaction, whereas SqlCommand throws when its connection has a pending
        /// transaction that the command was not given.
        /// </summary>
        protected override DbTransaction DbTransaction { get; set; }

        protected override DbParameterCollection DbParameterCollection
        {
            get { return inner.Parameters; }
        }

        protected override DbParameter CreateDbParameter()
        {
            return inner.CreateParameter();
        }

        public override void Cancel()
        {
            inner.Cancel();
        }

        /// <summary>
        /// An empty body, where SqlCommand prepares the statement on the server.
        /// </summary>
        public override void Prepare()
        {
        }

        /// <summary>
        /// Points the SQLite command at the shared connection and its open transaction, with the
        /// T-SQL translated.
        /// </summary>
        SqliteCommand Ready()
        {
            var shared = ((StandInConnection)DbConnection).Shared;
            inner.Connection = shared.Connection;
            inner.Transaction = shared.Transaction;
            inner.CommandText = Translate(CommandText);
            return inner;
        }

        public override int ExecuteNonQuery()
        {
            return Ready().ExecuteNonQuery();
        }

        public override object ExecuteScalar()
        {
            return StandInReader.AsInt32(Ready().ExecuteScalar());
        }

        protected override DbDataReader ExecuteDbDataReader(CommandBehavior behavior)
        {
            return new StandInReader(Ready().ExecuteReader(behavior));
        }

        /// <summary>
        /// Only the T-SQL forms matched below are rewritten, and any other T-SQL syntax reaches
        /// SQLite as written, where SQL Server would take it.
        /// </summary>
        internal static string Translate(string sql)
        {
            sql = Regex.Replace(sql, @"\bCREATE\s+FULLTEXT\s[^;]*;?", "", Options);
            sql = Regex.Replace(sql, @"\bint\s+IDENTITY\s*\(\s*1\s*,\s*1\s*\)", "INTEGER", Options);
            sql = Regex.Replace(sql, @"\(\s*max\s*\)", "", Options);
            sql = Regex.Replace(sql, @"\bdbo\.", "", Options);
            sql = Regex.Replace(sql, @"\bN'", "'");
            sql = Regex.Replace(sql, @"\bSCOPE_IDENTITY\s*\(\s*\)", "last_insert_rowid()", Options);
            sql = Regex.Replace(sql, @"\bISNULL\s*\(", "IFNULL(", Options);
            sql = Regex.Replace(sql, @"\bINFORMATION_SCHEMA\.COLUMNS\b",
                "(SELECT m.name AS TABLE_NAME, p.name AS COLUMN_NAME, p.dflt_value AS COLUMN_DEFAULT FROM sqlite_master m JOIN pragma_table_info(m.name) p WHERE m.type = 'table')", Options);
            sql = Regex.Replace(sql, @"\bOFFSET\s+(\d+)\s+ROWS\s+FETCH\s+NEXT\s+(\d+)\s+ROWS\s+ONLY\b", "LIMIT $2 OFFSET $1", Options);
            var top = Regex.Match(sql, @"\bSELECT\s+TOP\s*(\d+)\s*", Options);
            if (top.Success)
                sql = sql.Substring(0, top.Index) + "SELECT " + sql.Substring(top.Index + top.Length) + " LIMIT " + top.Groups[1].Value;
            // delete a from T a join ... where ...: SQLite deletes from one table only.
            return Regex.Replace(sql, @"^\s*delete\s+(\w+)\s+from\s+(\w+)\s+\1\s+(.*)$", "DELETE FROM $2 WHERE rowid IN (SELECT $1.rowid FROM $2 $1 $3)", Options);
        }
    }

    class StandInReader : DbDataReader
    {
        readonly SqliteDataReader inner;

        public StandInReader(SqliteDataReader inner)
        {
            this.inner = inner;
        }

        internal static object AsInt32(object value)
        {
            return value is long && (long)value >= int.MinValue && (long)value <= int.MaxValue ? (int)(long)value : value;
        }

        public override object GetValue(int ordinal)
        {
            return AsInt32(inner.GetValue(ordinal));
        }

        public override int GetValues(object[] values)
        {
            var count = Math.Min(values.Length, FieldCount);
            for (var i = 0; i < count; i++)
                values[i] = GetValue(i);
            return count;
        }

        public override Type GetFieldType(int ordinal)
        {
            var type = inner.GetFieldType(ordinal);
            // Reports every SQLite INTEGER column as Int32, where SqlDataReader reports a bigint
            // column as Int64.
            return type == typeof(long) ? typeof(int) : type;
        }

        public override object this[int ordinal] { get { return GetValue(ordinal); } }
        public override object this[string name] { get { return GetValue(GetOrdinal(name)); } }
        public override int Depth { get { return inner.Depth; } }
        public override int FieldCount { get { return inner.FieldCount; } }
        public override bool HasRows { get { return inner.HasRows; } }
        public override bool IsClosed { get { return inner.IsClosed; } }
        public override int RecordsAffected { get { return inner.RecordsAffected; } }
        public override void Close() { inner.Close(); }
        public override DataTable GetSchemaTable() { return inner.GetSchemaTable(); }
        public override bool NextResult() { return inner.NextResult(); }
        public override bool Read() { return inner.Read(); }
        public override string GetName(int ordinal) { return inner.GetName(ordinal); }
        public override int GetOrdinal(string name) { return inner.GetOrdinal(name); }
        public override string GetDataTypeName(int ordinal) { return inner.GetDataTypeName(ordinal); }
        public override bool IsDBNull(int ordinal) { return inner.IsDBNull(ordinal); }
        public override bool GetBoolean(int ordinal) { return inner.GetBoolean(ordinal); }
        public override byte GetByte(int ordinal) { return inner.GetByte(ordinal); }
        public override long GetBytes(int ordinal, long dataOffset, byte[] buffer, int bufferOffset, int length) { return inner.GetBytes(ordinal, dataOffset, buffer, bufferOffset, length); }
        public override char GetChar(int ordinal) { return inner.GetChar(ordinal); }
        public override long GetChars(int ordinal, long dataOffset, char[] buffer, int bufferOffset, int length) { return inner.GetChars(ordinal, dataOffset, buffer, bufferOffset, length); }
        public override DateTime GetDateTime(int ordinal) { return inner.GetDateTime(ordinal); }
        public override decimal GetDecimal(int ordinal) { return inner.GetDecimal(ordinal); }
        public override double GetDouble(int ordinal) { return inner.GetDouble(ordinal); }
        public override float GetFloat(int ordinal) { return inner.GetFloat(ordinal); }
        public override Guid GetGuid(int ordinal) { return inner.GetGuid(ordinal); }
        public override short GetInt16(int ordinal) { return inner.GetInt16(ordinal); }
        public override int GetInt32(int ordinal) { return inner.GetInt32(ordinal); }
        public override long GetInt64(int ordinal) { return inner.GetInt64(ordinal); }
        public override string GetString(int ordinal) { return inner.GetString(ordinal); }
        public override IEnumerator GetEnumerator() { return new DbEnumerator(this); }
    }
}
