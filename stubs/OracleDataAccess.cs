// Stand-in for Oracle's client (Oracle.DataAccess.Client) and its server, neither of which
// can be had here. It keeps only what DataAccess reaches through the System.Data interfaces,
// and answers every statement with the text it received: ExecuteReader gives one row with one
// column CommandText holding it, ExecuteScalar returns it and ExecuteNonQuery returns 0.
using System;
using System.Collections;
using System.Data;
using System.Data.Common;

namespace Oracle.DataAccess.Client
{
	/// <summary>
	/// Connection that keeps its state; no server is reached.
	/// </summary>
	public class OracleConnection : IDbConnection
	{
		private ConnectionState _State = ConnectionState.Closed;

		public OracleConnection(string connectionString)
		{
			ConnectionString = connectionString;
		}

		public string ConnectionString { get; set; }
		public int ConnectionTimeout { get { return 0; } }
		public string Database { get { return ""; } }
		public ConnectionState State { get { return _State; } }

		public IDbTransaction BeginTransaction()
		{
			return BeginTransaction(IsolationLevel.ReadCommitted);
		}

		public IDbTransaction BeginTransaction(IsolationLevel il)
		{
			return new OracleTransaction(this,il);
		}

		public void ChangeDatabase(string databaseName)
		{
		}

		public void Open()
		{
			_State = ConnectionState.Open;
		}

		public void Close()
		{
			_State = ConnectionState.Closed;
		}

		public IDbCommand CreateCommand()
		{
			OracleCommand cmd = new OracleCommand();
			cmd.Connection = this;
			return cmd;
		}

		public void Dispose()
		{
			Close();
		}
	}

	/// <summary>
	/// Transaction whose Commit and Rollback have nothing to do.
	/// </summary>
	public class OracleTransaction : IDbTransaction
	{
		private IDbConnection _conn;
		private IsolationLevel _il;

		internal OracleTransaction(IDbConnection conn, IsolationLevel il)
		{
			_conn = conn;
			_il = il;
		}

		public IDbConnection Connection { get { return _conn; } }
		public IsolationLevel IsolationLevel { get { return _il; } }

		public void Commit()
		{
		}

		public void Rollback()
		{
		}

		public void Dispose()
		{
		}
	}

	/// <summary>
	/// Command that answers with its own text.
	/// </summary>
	public class OracleCommand : IDbCommand
	{
		private OracleParameterCollection _Parameters = new OracleParameterCollection();

		public IDbConnection Connection { get; set; }
		public IDbTransaction Transaction { get; set; }
		public string CommandText { get; set; }
		public int CommandTimeout { get; set; }
		public CommandType CommandType { get; set; }
		public UpdateRowSource UpdatedRowSource { get; set; }
		public IDataParameterCollection Parameters { get { return _Parameters; } }

		public void Cancel()
		{
		}

		public void Prepare()
		{
		}

		public IDbDataParameter CreateParameter()
		{
			return new OracleParameter();
		}

		public int ExecuteNonQuery()
		{
			return 0;
		}

		public IDataReader ExecuteReader()
		{
			return ExecuteReader(CommandBehavior.Default);
		}

		public IDataReader ExecuteReader(CommandBehavior behavior)
		{
			DataTable dt = new DataTable();
			dt.Columns.Add("CommandText",typeof(string));
			dt.Rows.Add(CommandText);
			return dt.CreateDataReader();
		}

		public object ExecuteScalar()
		{
			return CommandText;
		}

		public void Dispose()
		{
		}
	}

	/// <summary>
	/// Data adapter with the command as its select command.
	/// </summary>
	public class OracleDataAdapter : DbDataAdapter
	{
		public OracleDataAdapter(OracleCommand cmd)
		{
			((IDbDataAdapter) this).SelectCommand = cmd;
		}
	}

	/// <summary>
	/// Parameter that keeps what is set on it.
	/// </summary>
	public class OracleParameter : IDbDataParameter
	{
		public DbType DbType { get; set; }
		public ParameterDirection Direction { get; set; }
		public bool IsNullable { get { return true; } }
		public string ParameterName { get; set; }
		public string SourceColumn { get; set; }
		public DataRowVersion SourceVersion { get; set; }
		public object Value { get; set; }
		public byte Precision { get; set; }
		public byte Scale { get; set; }
		public int Size { get; set; }
	}

	/// <summary>
	/// The parameters added to a command, found by name too.
	/// </summary>
	public class OracleParameterCollection : ArrayList, IDataParameterCollection
	{
		public object this[string parameterName]
		{
			get { return this[IndexOf(parameterName)]; }
			set { this[IndexOf(parameterName)] = value; }
		}

		public bool Contains(string parameterName)
		{
			return IndexOf(parameterName) >= 0;
		}

		public int IndexOf(string parameterName)
		{
			for (int i = 0; i < Count; i++)
			{
				if (((IDataParameter) this[i]).ParameterName == parameterName)
					return i;
			}
			return -1;
		}

		public void RemoveAt(string parameterName)
		{
			RemoveAt(IndexOf(parameterName));
		}
	}
}
