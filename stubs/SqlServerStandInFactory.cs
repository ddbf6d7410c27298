/*
 * Stands in for SQL Server, which cannot be had here: a small ADO.NET provider that hands every
 * command to SQLite through Mono.Data.Sqlite. App.config registers this factory under
 * <system.data><DbProviderFactories>; a real deployment keeps System.Data.SqlClient instead.
 * All connections to one Data Source share one SQLite connection and its open transaction, since
 * SQLite locks the whole file where SQL Server locks rows.
 */
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using Mono.Data.Sqlite;

namespace SqlServerStandIn
{
    public class SqlServerStandInFactory : DbProviderFactory
    {
        public static readonly SqlServerStandInFactory Instance = new SqlServerStandInFactory();

        public override DbConnection CreateConnection()
        {
            return new StandInConnection();
        }
    }

    /// <summary>
    /// The one SQLite connection of a Data Source, with the transaction open on it.
    /// </summary>
    class SharedConnection
    {
        public SqliteConnection Connection;
        public SqliteTransaction Transaction;
    }

    class StandInConnection : DbConnection
    {
        static readonly Dictionary<string, SharedConnection> shared = new Dictionary<string, SharedConnection>();
        ConnectionState state = ConnectionState.Closed;

        static StandInConnection()
        {
            SqlServerFunctions.Register();
        }

        internal SharedConnection Shared { get; private set; }

        public override string ConnectionString { get; set; }

        public override string Database
        {
            get { return ""; }
        }

        public override string DataSource
        {
            get { return Shared.Connection.DataSource; }
        }

        public override string ServerVersion
        {
            get { return Shared.Connection.ServerVersion; }
        }

        public override ConnectionState State
        {
            get { return state; }
        }

        public override void ChangeDatabase(string databaseName)
        {
        }

        public override void Open()
        {
            lock (shared)
            {
                SharedConnection found;
                if (!shared.TryGetValue(ConnectionString, out found))
                {
                    found = new SharedConnection { Connection = new SqliteConnection(ConnectionString) };
                    found.Connection.Open();
                    shared[ConnectionString] = found;
                }
                Shared = found;
            }
            state = ConnectionState.Open;
        }

        /// <summary>
        /// Leaves the shared SQLite connection open for the other connections to its Data Source.
        /// </summary>
        public override void Close()
        {
            state = ConnectionState.Closed;
        }

        protected override DbTransaction BeginDbTransaction(IsolationLevel isolationLevel)
        {
            Shared.Transaction = Shared.Connection.BeginTransaction();
            return new StandInTransaction(this);
        }

        protected override DbCommand CreateDbCommand()
        {
            return new StandInCommand { Connection = this };
        }
    }

    class StandInTransaction : DbTransaction
    {
        readonly StandInConnection connection;

        public StandInTransaction(StandInConnection connection)
        {
            this.connection = connection;
        }

        protected override DbConnection DbConnection
        {
            get { return connection; }
        }

        public override IsolationLevel IsolationLevel
        {
            get { return connection.Shared.Transaction.IsolationLevel; }
        }

        public override void Commit()
        {
            connection.Shared.Transaction.Commit();
            connection.Shared.Transaction = null;
        }

        public override void Rollback()
        {
            connection.Shared.Transaction.Rollback();
            connection.Shared.Transaction = null;
        }
    }
}
