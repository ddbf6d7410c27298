using System;
using System.Collections.Generic;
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
            if (parms == null || parms.Length == 0)
                return;
            //figure out if named params or not

            if (parms[0] != null && parms[0].ToString()[0] == '@')
            {
                //named params
                for (var x = 0; x < parms.Length; x += 2)
                {
                    var arg = command.CreateParameter();
                    arg.ParameterName = parms[x].ToString();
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
            IDictionary<string, object> result = new ExpandoObject();
            for (var i = 0; i < reader.FieldCount; i++)
                result.Add(reader.GetName(i), reader[i] == DBNull.Value ? null : reader[i]);

            return result as ExpandoObject;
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

        public DbException(string sql, object[] parms, Exception innerException)
            : base("In Db: " + (string.Format("Sql: {0}  Parms: {1}", (sql ?? "--"), (parms != null ? String.Join(",", Array.ConvertAll(parms, o => (o ?? "null").ToString())) : "--")))
                    , innerException)
        { }
    }
}
