/*
 * Stands in for SQL Server's full-text predicates and GETDATE() as SQLite functions:
 * CONTAINS(column, '"phrase"') is true when the column's words hold the phrase's words in a row,
 * FREETEXT(column, text) when they hold any word of the text; both ignore case.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using Mono.Data.Sqlite;

namespace SqlServerStandIn
{
    static class SqlServerFunctions
    {
        public static void Register()
        {
            SqliteFunction.RegisterFunction(typeof(Contains));
            SqliteFunction.RegisterFunction(typeof(FreeText));
            SqliteFunction.RegisterFunction(typeof(GetDate));
        }

        static string[] Words(object text)
        {
            return Regex.Matches(Convert.ToString(text).ToLowerInvariant(), @"\w+").Cast<Match>().Select(m => m.Value).ToArray();
        }

        [SqliteFunction(Name = "CONTAINS", Arguments = 2, FuncType = FunctionType.Scalar)]
        class Contains : SqliteFunction
        {
            public override object Invoke(object[] args)
            {
                var words = Words(args[0]);
                var phrase = Words(args[1]);
                return phrase.Length > 0 && Enumerable.Range(0, Math.Max(0, words.Length - phrase.Length + 1))
                    .Any(start => words.Skip(start).Take(phrase.Length).SequenceEqual(phrase));
            }
        }

        [SqliteFunction(Name = "FREETEXT", Arguments = 2, FuncType = FunctionType.Scalar)]
        class FreeText : SqliteFunction
        {
            public override object Invoke(object[] args)
            {
                return Words(args[0]).Intersect(Words(args[1])).Any();
            }
        }

        [SqliteFunction(Name = "GETDATE", Arguments = 0, FuncType = FunctionType.Scalar)]
        class GetDate : SqliteFunction
        {
            public override object Invoke(object[] args)
            {
                return DateTime.Now;
            }
        }
    }
}
