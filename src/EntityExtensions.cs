/*
 * String and sequence helpers used to build SQL text and to prepare stored values.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Linq;
using System.Security.Cryptography;
using System.Text;


namespace QUADARIO.KhachHang
{
    internal static class EntityExtensions
    {
        public static string TrimEnd(this StringBuilder sb)
        {
            // Trailing commas, spaces and pipes are removed, e.g. "a, b, " becomes "a, b".
            return sb.ToString().TrimEnd(new char[] { ',', ' ', '|' });
        }
        public static string Bracket(this string item)
        {
            return "[" + item + "]";
        }
        public static bool IsNullOrEmpty(this string s)
        {
            return (string.IsNullOrEmpty(s));
        }
        public static object OrNow(this object value)
        {
            // Only the exact text getdate() is replaced by the current local time; any other value
            // passes through unchanged.
            if (value != null && value.ToString() == "getdate()")
                return DateTime.Now;
            return value;
        }
        /// <summary>
        /// The selected values joined with commas for "Id IN (…)", nulls left out; '' when none.
        /// </summary>
        public static string CommaSeparate<T, TValue>(this IEnumerable<T> items, Func<T, TValue> select)
        {
            var values = items.Select(select).Where(v => v != null).ToList();
            // With no values the result is '' so "Id IN ('')" stays valid SQL and matches nothing;
            // ids 3, null, 7 give "3,7".
            return values.Count == 0 ? "''" : string.Join(",", values);
        }
        public static string AsEncodeMD5(this string value)
        {
            // Hashes the UTF-8 bytes and writes each byte as two lowercase hex digits, 32
            // characters in all.
            using (var md5 = MD5.Create())
                return string.Concat(md5.ComputeHash(Encoding.UTF8.GetBytes(value)).Select(b => b.ToString("x2")));
        }
    }
}
