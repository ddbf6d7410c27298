using System.Collections.Generic;

namespace QUADARIO.KhachHang
{
    /// <summary>
    /// Base repository class
    /// </summary>
    public class Repository<T> where T : Entity<T>, new()
    {
        private static T t = new T();
        /// <summary>
        /// Retrieves a single record by primary key
        /// </summary>
        public virtual T Single(int? id)
        {
            return t.Single(id);
        }
        /// <summary>
        /// Retrieves a single records using the condition provided (sans WHERE keyword) and the params provided
        /// </summary>
        public virtual T Single(string where = null, params object[] parms)
        {
            return t.Single(where, parms);
        }

        public virtual IEnumerable<T> All(string ids)
        {
            return t.All(ids);
        }
        /// <summary>
        /// Retrieves multiple records given the where clause and params
        /// </summary>
        public virtual IEnumerable<T> All(string where = null, string orderBy = null, int top = 0, params object[] args)
        {
            return t.All(where, orderBy, top, args);
        }

        /// <summary>
        /// Retrieves multiple records given the where clause and params
        /// </summary>
        public virtual IEnumerable<T> Paged(out int totalRows, string where = null, string orderBy = null, int page = 0, int pageSize = 20, params object[] parms)
        {
            return t.Paged(out totalRows, where, orderBy, page, pageSize, parms);
        }

        /// <summary>
        ///  Inserts the entity into the database
        /// </summary>
        public virtual int Insert(T t)
        {
            return t.Insert();
        }
        /// <summary>
        ///  Updates the entity in the database
        /// </summary>
        public virtual void Update(T t)
        {
            t.Update();
        }
        /// <summary>
        ///  Deletes the entity from the database
        /// </summary>
        public virtual void Delete(T t)
        {
            t.Delete();
        }
        /// <summary>
        /// Performs a simple scalar operation using the database table
        /// </summary>
        public virtual object Scalar(string operation, string column, string where = null, params object[] parms)
        {
            return t.Scalar(operation, column, where, parms);
        }
        /// <summary>
        /// Gets a count of records back, either all or just those affected by the WHERE clause
        /// </summary>
        public virtual int Count(string where = null, params object[] parms)
        {
            return t.Count(where, parms);
        }
        /// <summary>
        /// Gets the MAX value for a given column
        /// </summary>
        public virtual object Max(string column = null, string where = null, params object[] parms)
        {
            return t.Max(column, where, parms);
        }
        /// <summary>
        /// Gets the MIN for a given column
        /// </summary>
        public virtual object Min(string column = null, string where = null, params object[] parms)
        {
            return t.Min(column, where, parms);
        }
        /// <summary>
        /// Gets the SUM for a given column
        /// </summary>
        public virtual object Sum(string column, string where = null, params object[] parms)
        {
            return t.Sum(column, where, parms);
        }

        public virtual IEnumerable<T> Query(string sql, params object[] parms)
        {
            return t.Query(sql, parms);
        }
        /// <summary>
        /// Executes a database query with the given params and returns affected recs
        /// </summary>
        public virtual void Execute(string sql, params object[] parms)
        {

            t.Execute(sql, parms);
        }


    }
}
