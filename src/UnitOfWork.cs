using System;
using System.Transactions;

namespace QUADARIO.KhachHang
{
    /// <summary>
    /// Unit of work in which all commands inside it are 
    /// a transaction, applies to single or multiple databases
    /// </summary>
    public class UnitOfWork : IDisposable
    {
        /// <summary>
        /// Creates the unit of work instance
        /// </summary>
        /// <param name="db"></param>
        public UnitOfWork(Db db)
        {
            this.db = db;
            db.BeginTransaction();
        }

        protected Db db { get; set; }
        /// <summary>
        /// Inserts the entity into the database
        /// </summary>
        public virtual void Insert<T>(T entity) where T : Entity<T>, new()
        {
            entity.TransactedInsert(db);
        }
        /// <summary>
        /// Updates the entity for the database
        /// </summary>
        public virtual void Update<T>(T entity) where T : Entity<T>, new()
        {
            entity.TransactedUpdate(db);
        }
        /// <summary>
        /// Removes the entity from the database
        /// </summary>
        public virtual void Delete<T>(T entity) where T : Entity<T>, new()
        {
            entity.TransactedDelete(db);
        }
        /// <summary>
        /// Completes the unit of work
        /// </summary>
        public void Complete()
        {
            db.EndTransaction();
        }
        /// <summary>
        ///   Disposes unit of work, if Complete has not been called
        ///   it will roll back the database
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        /// <summary>
        /// Provides the actual dispose logic.  Leave 
        /// empty if no unmanaged resources are referenced
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                db.RollbackTransaction();
            }
        }
    }

    /// <summary>
    /// Wraps a series of database actions to occur in a single transaction
    /// </summary>
    /// <remarks>Ensure that the logic in the Complete method is identical to Dispose</remarks>
    public class UnitOfWorkDistributed : IDisposable
    {
        protected TransactionScope scope;
        public UnitOfWorkDistributed()
        {
        }
        /// <summary>
        /// Completes a transaction.
        /// </summary>
        public virtual void Complete()
        {
            if (scope != null)
                scope.Complete();
            scope = null;
        }
        public virtual void Dispose()
        {
            Complete();
        }

    }
}
