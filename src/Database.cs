/*
 * Runs parameterized SQL against a configured ADO.NET provider and turns the results into dynamic
 * rows, scalars or DataSets. Each Db query method goes through Run, which uses the connection
 * opened by BeginTransaction when there is one, or else opens a fresh connection and disposes it
 * afterwards. The connection and transaction fields are shared state: BeginTransaction sets both,
 * and EndTransaction or RollbackTransaction commits or rolls back and then clears them through
 * Close. Any failure while a command runs is rethrown as DbException, whose message carries the
 * SQL and the parameter values.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Data.Common;
using System.Data.SqlClient;
using System.Dynamic;
using System.Linq;
using System.Transactions;

namespace QUADARIO.KhachHang
{
    public static class DbExtentions
    {
        /// <summary>
        /// Extension method for adding in a bunch of parameters
        /// </summary>
        public static void AddParameters(this DbCommand command, object[] parms)
        {
            // A null or empty array adds no parameters; otherwise the first element decides the
            // style for the whole array.
            if (parms == null || parms.Length == 0)
                return;
            //figure out if named params or not

            if (parms[0] != null && parms[0].ToString().StartsWith("@"))
            {
                //named params
                for (var x = 0; x < parms.Length; x += 2)
                {
                    var arg = command.CreateParameter();
                    arg.ParameterName = parms[x].ToString();
                    // Empty strings are written back into the caller's array as null so they reach
                    // the database as DBNull; named mode reads name/value pairs, e.g. {"@id", 5,
                    // "@name", ""} gives @id=5 and @name=DBNull.
                    if (parms[x + 1] is string && (string)parms[x + 1] == "")
                        parms[x + 1] = null;
                    arg.Value = parms[x + 1] ?? DBNull.Value;
                    command.Parameters.Add(arg);
                }

            }
            else
            {

                //anonymous params
                for (var x = 0; x < parms.Length; x++)
                {
                    if (parms[x] is string && (string)parms[x] == "")
                        parms[x] = null;
                    var arg = command.CreateParameter();
                    // Positional values are named by their index, so {5, "x"} becomes @0=5 and
                    // @1=x, matching placeholders such as "Id=@0" used by the repositories.
                    arg.ParameterName = "@" + x;
                    arg.Value = parms[x] ?? DBNull.Value;
                    command.Parameters.Add(arg);
                }
            }
        }

        /// <summary>
        /// Turns an IDataReader to a Dynamic list of things
        /// </summary>
        public static dynamic ToExpando(this IDataReader reader)
        {
            // Each column becomes an expando property named after the column, with DBNull turned
            // into null; a second column with the same name makes Add throw.
            IDictionary<string, object> result = new ExpandoObject();
            for (var i = 0; i < reader.FieldCount; i++)
                result.Add(reader.GetName(i), reader[i] == DBNull.Value ? null : reader[i]);

            return result as ExpandoObject;
        }


    }
    /// <summary>
    /// Runs SQL on a named connection string (null: MotCuaKhachHang) through its provider, inside
    /// the transaction this Db has open, if any.
    /// </summary>
    public class Db
    {
        readonly DbProviderFactory factory;
        readonly string connectionString;
        /// <summary>
        /// Non-null only between BeginTransaction and Close; while it is set, Run reuses it instead
        /// of opening a new connection.
        /// </summary>
        DbConnection connection;
        DbTransaction transaction;

        public Db(string connectionStringName)
        {
            // A null name falls back to MotCuaKhachHang, and the entry's provider name selects the
            // DbProviderFactory used for every connection.
            var settings = ConfigurationManager.ConnectionStrings[connectionStringName ?? "MotCuaKhachHang"];
            factory = DbProviderFactories.GetFactory(settings.ProviderName);
            connectionString = settings.ConnectionString;
        }

        DbConnection Open()
        {
            var conn = factory.CreateConnection();
            conn.ConnectionString = connectionString;
            conn.Open();
            return conn;
        }

        /// <summary>
        /// Builds the command on the transaction's connection or a new one, lets run produce the
        /// result, and wraps any failure in DbException.
        /// </summary>
        TResult Run<TResult>(string sql, object[] parms, Func<DbCommand, TResult> run)
        {
            var conn = connection ?? Open();
            try
            {
                using (var command = conn.CreateCommand())
                {
                    command.CommandText = sql;
                    // Null outside a transaction; inside one, commands on that connection have to
                    // carry it.
                    command.Transaction = transaction;
                    command.AddParameters(parms);
                    return run(command);
                }
            }
            catch (Exception ex)
            {
                // The original exception stays as the inner exception, and the message lists the
                // SQL and parameters.
                throw new DbException(sql, parms, ex);
            }
            finally
            {
                // Only a connection opened for this call is disposed; the transaction's connection
                // stays open until Close.
                if (conn != connection)
                    conn.Dispose();
            }
        }

        public int Execute(string sql, params object[] parms)
        {
            return Run(sql, parms, command => command.ExecuteNonQuery());
        }

        public IEnumerable<dynamic> Query(string sql, params object[] parms)
        {
            return Run(sql, parms, command =>
            {
                // Rows are read fully into a list before the reader and connection are disposed,
                // so the result stays usable afterwards.
                var rows = new List<dynamic>();
                using (var reader = command.ExecuteReader())
                    while (reader.Read())
                        rows.Add(reader.ToExpando());
                return rows;
            });
        }

        public object Scalar(string sql, params object[] parms)
        {
            var value = Run(sql, parms, command => command.ExecuteScalar());
            // DBNull comes back as null; a query that returns no rows also yields null from
            // ExecuteScalar.
            return value == DBNull.Value ? null : value;
        }

        public DataSet GetDataSet(string sql, params object[] parms)
        {
            return Run(sql, parms, command =>
            {
                var dataSet = new DataSet();
                // Load moves the reader to the next result set and closes it after the last one,
                // so each result set of a batch becomes one table.
                using (var reader = command.ExecuteReader())
                    while (!reader.IsClosed)
                        dataSet.Tables.Add().Load(reader);
                return dataSet;
            });
        }

        public DataTable GetDataTable(string sql, params object[] parms)
        {
            // Only the first result set is returned.
            return GetDataSet(sql, parms).Tables[0];
        }

        public DataRow GetDataRow(string sql, params object[] parms)
        {
            var table = GetDataTable(sql, parms);
            // Null when the query returns no rows.
            return table.Rows.Count > 0 ? table.Rows[0] : null;
        }

        public void BeginTransaction()
        {
            // This connection is reused by Run for every command until EndTransaction or
            // RollbackTransaction.
            connection = Open();
            transaction = connection.BeginTransaction();
        }

        public void EndTransaction()
        {
            // Commits and then releases the connection; Close nulls transaction, so a
            // RollbackTransaction called later returns early.
            transaction.Commit();
            Close();
        }

        /// <summary>
        /// Rolls back what is still open; after EndTransaction there is nothing to roll back.
        /// </summary>
        public void RollbackTransaction()
        {
            if (transaction == null)
                return;
            transaction.Rollback();
            Close();
        }

        /// <summary>
        /// Clears both fields so later calls open their own short-lived connections again.
        /// </summary>
        void Close()
        {
            transaction.Dispose();
            transaction = null;
            connection.Dispose();
            connection = null;
        }
    }
    /// <summary>
    /// Exception raised by database operations.
    /// </summary>
    public class DbException : Exception
    {
        public DbException() { }
        public DbException(string message) : base("In Db: " + message) { }
        public DbException(string message, Exception innerException) : base("In Db: " + message, innerException) { }

        /// <summary>
        /// Example: sql "select 1" with parms {5, null} gives the message "In Db: Sql: select 1
        /// Parms: 5,null".
        /// </summary>
        public DbException(string sql, object[] parms, Exception innerException)
            : base("In Db: " + (string.Format("Sql: {0}  Parms: {1}", (sql ?? "--"), (parms != null ? String.Join(",", Array.ConvertAll(parms, o => (o ?? "null").ToString())) : "--")))
                    , innerException)
        { }
    }
}
