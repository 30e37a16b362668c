using System;
using System.Data;
using System.Data.OleDb;
using System.Data.SqlClient;
using Oracle.DataAccess.Client;
using System.Collections;
using System.Configuration ;
using System.Web.Caching;
using System.IO;
using System.Web;
using System.Reflection;
using Encryption;

namespace DataAccessBlock
{
	/// <summary>
	/// Specifies enumerated constants used to specify the data provider to be used.
	/// </summary>
	public enum Providers
	{
		/// <summary>
		/// The OLEDBProvider
		/// </summary>
		OLEDB = 1,
		/// <summary>
		/// The SqlProvider
		/// </summary>
		SQL,
		/// <summary>
		/// The ODBCProvider
		/// </summary>
		ODBC,
		/// <summary>
		/// The OracleProvider
		/// </summary>
		ORACLE
	};

	/// <summary>
	/// Specifies enumerated constants used to specify the type of OLEDB provider to be used.
	/// </summary>
	public enum OLE_DBType
	{
		/// <summary>
		/// DB2Database
		/// </summary>
		DB2 = 1,
		/// <summary>
		/// SQLBaseDatabase
		/// </summary>
		SQLBASE,	
		/// <summary>
		/// MySQLDatabase
		/// </summary>
		MYSQL,
		/// <summary>
		/// OracleDatabase
		/// </summary>
		ORACLE,
		/// <summary>
		/// dBASE Database
		/// </summary>
		DBASE
	};

	/// <summary>
	/// Encryption Util for Datasource
	/// </summary>
	public class ENCUtil
	{
		/// <summary>
		/// Symetric Key for encryption  
		/// </summary>
		private static string Key = "PLACEHOLDER-KEY-24-CHARS";
		/// <summary>
		/// IV/Salt for Encrpyt/Decrypt   
		/// </summary>
		private static string sIV = "IV-PLHDR";
		/// <summary>
		/// Type of Encryption     
		/// </summary>
		private static EncryptionAlgorithm EncryptionType = EncryptionAlgorithm.TripleDes;

		/// <summary>
		/// Encrypts the plain text with the default key.
		/// </summary>
		/// <param name="sPlainText">Text to encrypt</param>
		/// <returns>Base64 encoded cipher text</returns>
		public static string Encrpyt(string sPlainText)
		{
			try
			{
				// Decrypt only recovers what Encrpyt produced with the same Key, sIV and
				// EncryptionType. Changing any of them makes stored values such as PrdExpInfo
				// unreadable.
				return DataAccess.Encrpyt(sPlainText,Key,sIV,EncryptionType);
			}
			catch(Exception exp)
			{
				throw new Exception("BusinessGroup :: Encrypt ::Error occured.",exp);
			}
		}
		/// <summary>
		/// Decrypts the cipher text with the default key.
		/// </summary>
		/// <param name="sCipherText">Base64 encoded cipher text</param>
		/// <returns>Plain text</returns>
		public static string Decrypt(string sCipherText)
		{
			try
			{
				return DataAccess.Decrypt(sCipherText,Key,sIV,EncryptionType);
			}
			catch(Exception exp)
			{
				throw new Exception("BusinessGroup :: Decrypt ::Error occured.",exp);
			}
		}
	}

	/// <summary>
	/// DataAccess Block , Used to access primary data source .
	/// </summary>
	public class DataAccess
	{
		#region CLASS MEMBERS
		/// <summary>
		/// Connection String
		/// </summary>
		private string _connstring;
		/// <summary>
		/// IDbConnection for OleDBConnection/SqlConnection/OdbcConnection
		/// </summary>
		private IDbConnection _conn;
		/// <summary>
		/// IDbCommand for OleDBCommand/SqlCommand/ODBCCommand
		/// </summary>
		private IDbCommand _cmd;
		/// <summary>
		/// IDbDataAdapter for OleDBDataAdapter/SqlDataAdapter/OdbcDataAdapter
		/// </summary>
		private	IDbDataAdapter _adapt;
		/// <summary>
		/// IDbDataParameter for OleDBParameter/SqlParameter/OdbcParameter
		/// </summary>
		private IDbDataParameter _param;
		/// <summary>
		/// IDataReader for OleDBDataReader/SqlDataReader/OdbcDataReader
		/// </summary>
		private IDataReader _reader;
		/// <summary>
		/// IDbTransaction for OleDBTransaction/SqlTransaction/OdbcTransaction
		/// </summary>
		private	IDbTransaction _Trans;
		/// <summary>
		/// Provider 
		/// </summary>
		private int _Provider;
		/// <summary>
		/// DB Type ( If OLEDB used it can be DB2/SQLBase )
		/// </summary>
		private int _DBType;
		/// <summary>
		///  Padding length
		/// </summary>
		private string sPadStrLen = "";
		private string sSchemaName = "PRAEFERENZ";
		/// <summary>
		/// Open Bracket for OLEDBProvdier Padding 
		/// </summary>
		private	string[] T_OLEPAD1 = new string[] {" SUBSTR('"," @SUBSTRING('"," @SUBSTRING('"," SUBSTR('"," SUBSTR('"};
		/// <summary>
		/// String Close Bracket & Padding Count for OLEDBProvider Padding   
		/// </summary>
		private	 string[] T_OLEPAD2 = new string[] {"',1,","',1,","',1,","',1,","',1,"};
		/// <summary>
		/// Open Bracket for OLEDBProvider Padding   
		/// </summary>
		private	 string[] T_OLEPAD3 = new string[] {"-LENGTH(","-@LENGTH(","-@LENGTH(","-LENGTH(","-LEN("};
		/// <summary>
		/// Close Bracket for OLEDBProvider Padding   
		/// </summary>
		private	 string[] T_OLEPAD4 = new string[] {"))","))","))","))","))"};
		private const string T_OLECOLJOIN = "||";
		private const string T_SQLCOLJOIN = "+";
		private const string T_SQLPAD1 = " substring('";
		private const string T_SQLPAD2 = "',1,";
		private const string T_SQLPAD3 = "-LEN(";
		private const string T_SQLPAD4 = "))";
		private string sPadstr = "";
		private char cNBSP = '\u00A0';
		/// <summary>
		/// Session settings run on each connection as it is opened
		/// </summary>
		private ArrayList _SessionStatements = new ArrayList();

		#endregion 

		#region PROPERTY ACCESSORS

		/// <summary>
		/// Identifies the Provider type being used.
		/// </summary>
		public int Provider
		{
			get
			{
				return _Provider;
			}
		}

		/// <summary>
		/// Identifies the OLEDB DataBase type being used.
		/// </summary>
		public int DB_Type
		{
			get
			{
				return _DBType;
			}
		}

		public string ColumnJoinConst
		{
			get
			{
				// Only the SQL provider concatenates with "+"; every other provider uses "||".
				if (GetProvider() == "1")
					return T_OLECOLJOIN;
				else if (GetProvider() == "2")
					return T_SQLCOLJOIN;
				else
					return T_OLECOLJOIN;
			}
		}

		public string PaddingConstant
		{
			set { sPadStrLen = value; }
			get
			{
				// The result is a SQL expression yielding (pad length − LENGTH(variable)) U+00A0
				// characters, meant to be joined to a column with ColumnJoinConst. For example,
				// with length "10" and variable "name" on SQL: " substring('<10
				// NBSP>',1,10-LEN(name))". PaddingConstant must be set to a non-negative integer
				// string first; the default "" makes Convert.ToInt32 throw.
				string sNBSP = new string(cNBSP,Convert.ToInt32(sPadStrLen));

				string sProvider = GetProvider();
				if (sProvider == "1")
				{
					int iDBType = Convert.ToInt32(GetOLEDBType());
					// The OLE pad tables are indexed by OLE_DBType minus one and have five
					// entries, so DB type must be 1..5. A type of 0 or less uses the first entry,
					// and a type above 5 throws. ODBC and Oracle also use these tables.
					if (iDBType > 0)
						return T_OLEPAD1[iDBType - 1] + sNBSP + T_OLEPAD2[iDBType - 1] + sPadStrLen + T_OLEPAD3[iDBType - 1] + sPadstr + T_OLEPAD4[iDBType-1];
					else
						return T_OLEPAD1[0] + sNBSP + T_OLEPAD2[0] + sPadStrLen + T_OLEPAD3[0] + sPadstr + T_OLEPAD4[0];
				}
				else if (GetProvider() == "2")
				{
					return T_SQLPAD1 + sNBSP + T_SQLPAD2 + sPadStrLen + T_SQLPAD3 + sPadstr + T_SQLPAD4;
				}
				else
				{
					int iDBType = Convert.ToInt32(GetOLEDBType());
					if (iDBType > 0)
						return T_OLEPAD1[iDBType - 1] + sNBSP + T_OLEPAD2[iDBType - 1] + sPadStrLen + T_OLEPAD3[iDBType - 1] + sPadstr + T_OLEPAD4[iDBType-1];
					else
						return T_OLEPAD1[0] + sNBSP + T_OLEPAD2[0] + sPadStrLen + T_OLEPAD3[0] + sPadstr + T_OLEPAD4[0];
				}
			}
		}

		public string PaddingVariable
		{
			set { sPadstr = value; }
		}

		/// <summary>
		/// Gets the Connection for respective Data Provider .
		/// </summary>
		/// <returns>IDbConnection</returns>
		public IDbConnection GetConnection()
		{
			switch(_Provider)
			{
				case (int)Providers.OLEDB :
					return new OleDbConnection(_connstring);
				case (int)Providers.ODBC:
					return new System.Data.Odbc.OdbcConnection(_connstring);	
				case (int)Providers.SQL :
					return new SqlConnection(_connstring);
				case (int)Providers.ORACLE :
					return new OracleConnection(_connstring);
				default :
					// Any provider number outside 1..4 yields null; GetCommand, GetDataAdapter and
					// GetParameter do the same.
					return null;
			}
		}

		/// <summary>
		/// Gets the Command for respective Data Provider.
		/// </summary>
		/// <returns>IDbCommand</returns>
		public IDbCommand GetCommand()
		{
			switch(_Provider)
			{
				case (int)Providers.OLEDB :
					return new OleDbCommand();
				case (int)Providers.ODBC:
					return new System.Data.Odbc.OdbcCommand();
				case (int)Providers.SQL :
					return new SqlCommand();
				case (int)Providers.ORACLE :
					return new OracleCommand();
				default :
					return null;
			}
		}

		/// <summary>
		/// Gets the DataAdapter for respective Data Provider.
		/// </summary>	
		/// <returns>IDbDataAdapter</returns>
		public IDbDataAdapter GetDataAdapter(IDbCommand cmd)
		{
			switch(_Provider)
			{
				case (int)Providers.OLEDB :
					return new OleDbDataAdapter((OleDbCommand) cmd);
				case (int)Providers.ODBC:
					return new System.Data.Odbc.OdbcDataAdapter ((System.Data.Odbc.OdbcCommand) cmd);
				case (int)Providers.SQL :
					return new SqlDataAdapter((SqlCommand) cmd);
				case (int)Providers.ORACLE :
					return new OracleDataAdapter((OracleCommand) cmd);
				default :
					return null;
			}
		}

		/// <summary>
		/// Get Parameter For the Respective Data Provider.
		/// </summary>
		/// <returns>IDbDataParameter</returns>
		public IDbDataParameter GetParameter()
		{
			switch(_Provider)
			{
				case (int)Providers.OLEDB :
					return new OleDbParameter();
				case (int)Providers.ODBC:
					return new System.Data.Odbc.OdbcParameter();
				case (int)Providers.SQL :
					return new SqlParameter();
				case (int)Providers.ORACLE :
					return new OracleParameter();
				default :
					return null;
			}
		}

		/// <summary>
		/// Get (Overloaded)Parameter For the Respective Data Provider.
		/// </summary>
		/// <returns>IDbDataParameter</returns>
		public IDbDataParameter GetParameter(DataAccess.Parameter param)
		{
			IDbDataParameter DataParam = GetParameter();
			DataParam.ParameterName = param.Name;
			DataParam.DbType = param.Type;
			// Size, SourceColumn and Value are only set when given (size > 0, non-empty name,
			// non-null value).
			if (param.Size > 0)
			{
				DataParam.Size = param.Size;
			}
			if (param.SrcName != "")
			{
				DataParam.SourceColumn = param.SrcName;
			}
			if (param.Value != null)
			{
				DataParam.Value = param.Value;
			}
			DataParam.Direction = param.ParamDirection;
			return DataParam;
		}

		/// <summary>
		/// Used to Retrieves Transaction 
		/// </summary>
		/// <returns>IDbTransaction</returns>
		public IDbTransaction GetTransaction()
		{	
			return _conn.BeginTransaction();
		}

		/// <summary>
		/// Gets the transaction with isolation level specified
		/// </summary>
		/// <param name="il">Isolation Level</param>
		/// <returns>IDbTransaction</returns>
		public IDbTransaction GetTransaction(IsolationLevel il)
		{	
			return _conn.BeginTransaction(il);
		}

		#endregion 

		/// <summary>
		/// Create DataAccess Object instance
		/// </summary>
		public DataAccess()
		{
			// Provider, connection string and DB type are read once per instance. ColumnJoinConst,
			// PaddingConstant and ProcessSqlQuery read the config again on each use.
			_Provider = Convert.ToInt32(GetProvider());   
			_connstring = GetConnectionString();
			_DBType = Convert.ToInt32(GetOLEDBType());
			if (_Provider == (int) Providers.OLEDB &&  _DBType == (int)OLE_DBType.DB2)
			{
				sSchemaName = GetSchema();
				// DB2 over OLEDB needs the schema set on every new connection, so unqualified
				// names resolve against it.
				_SessionStatements.Add("set schema " + sSchemaName + ";");
			}
			else if (_Provider == (int) Providers.ORACLE)
			{
				sSchemaName = GetSchema();
				_SessionStatements.Add("ALTER SESSION SET CURRENT_SCHEMA = " + sSchemaName);
				// BINARY_CI with LINGUISTIC comparison makes Oracle string sorting and comparison
				// case-insensitive for this session.
				_SessionStatements.Add("ALTER SESSION SET NLS_SORT=BINARY_CI");
                _SessionStatements.Add("ALTER SESSION SET NLS_COMP=LINGUISTIC");
			}

		}

		#region PRIVATE MEMBERS

		/// <summary>
		/// Calls the function of ProcessSQL Query and replaces the desired parameters
		/// </summary>
		/// <param name="sqlQuery">Query which is to be modified</param>
		/// <param name="CmdType">Type of Command </param>
		/// <returns></returns>
		private string ProcessSqlQuery(string sqlQuery , CommandType CmdType)
		{
			try
			{
				int DBType, iProvider;
				iProvider = Convert.ToInt32(GetProvider());
				DBType = Convert.ToInt32(GetOLEDBType());
				// Only OLEDB DB2, OLEDB Oracle and the Oracle provider are rewritten; SQL and ODBC
				// text passes unchanged. Matches are case-sensitive, so "isnull" or "DATEADD(day,"
				// are left as they are. The DB2 getdate rewrite needs a leading space.
				if (iProvider == (int)Providers.OLEDB )
				{
					if (DBType == (int)OLE_DBType.DB2)
					{
						sqlQuery  = sqlQuery.Replace("ISNULL","COALESCE");
						sqlQuery = sqlQuery.Replace("dateadd(day,",sSchemaName + ".dateadd('day',");
						sqlQuery = sqlQuery.Replace("dateadd(month,",sSchemaName + ".dateadd('month',");
						sqlQuery = sqlQuery.Replace("dateadd(year,",sSchemaName + ".dateadd('year',");
						sqlQuery = sqlQuery.Replace("dateadd(hour,",sSchemaName + ".dateadd('hour',");
						sqlQuery = sqlQuery.Replace(" getdate()"," " + sSchemaName + ".getdate()");
						if (CmdType == CommandType.StoredProcedure)
						{
							// A DB2 procedure name gets the schema prefix unless "schema." already
							// appears anywhere in the text.
							if (sqlQuery.IndexOf(sSchemaName + ".") < 0)
								sqlQuery = sSchemaName + "." + sqlQuery;
						}
					}
					else if (DBType == (int)OLE_DBType.ORACLE)
					{
						sqlQuery  = sqlQuery.Replace("ISNULL","NVL");
						sqlQuery  = sqlQuery.Replace("getdate()","SYSDATE");
						sqlQuery = sqlQuery.Replace("dateadd(day,","dateadd('dd',");
						sqlQuery = sqlQuery.Replace("dateadd(month,","dateadd('M',");
						sqlQuery = sqlQuery.Replace("dateadd(year,","dateadd('Y',");
						sqlQuery = sqlQuery.Replace("dateadd(hour,","dateadd('h',");
					}
				}
				else if (iProvider == (int)Providers.ORACLE)
				{
					sqlQuery  = sqlQuery.Replace("ISNULL","NVL");
					sqlQuery  = sqlQuery.Replace("getdate()","SYSDATE");
					sqlQuery = sqlQuery.Replace("dateadd(day,","dateadd('dd',");
					sqlQuery = sqlQuery.Replace("dateadd(month,","dateadd('M',");
					sqlQuery = sqlQuery.Replace("dateadd(year,","dateadd('Y',");
					sqlQuery = sqlQuery.Replace("dateadd(hour,","dateadd('h',");
				}
				return sqlQuery;
			}
			catch
			{
				// Any failure while rewriting returns the text unchanged instead of throwing.
				return sqlQuery;
			}
		}

		/// <summary>
		/// Gets the Data Provider
		/// </summary>
		/// <returns></returns>
		private string GetProvider()
		{
			// The provider number starts as the config "Provider" element, but the connection
			// string overrides it. The first key named "provider" forces "1" (OLEDB), and the
			// first "driver" or "dsn" key forces "3" (ODBC). SQL (2) and Oracle (4) therefore only
			// take effect when the connection string has none of these keys. Keys are lower-cased
			// but not trimmed, so " Provider" does not match.
			try
			{
				string sconnstr = GetConnectionString();
				string[] Aconnstr = sconnstr.Split(';');
				string sProvider = null;
				sProvider = GetElementValue("Provider");
				for (int i = 0 ; i <= Aconnstr.GetUpperBound(0) ; i++)
				{
					string[] prop = Aconnstr[i].Split('=');
					if (prop[0].ToLower() == "provider")
					{
						sProvider = "1";
						break;
					}
					else if (prop[0].ToLower() == "driver" || prop[0].ToLower() == "dsn")
					{
						sProvider = "3";
						break;
					}
				}
				return sProvider;
			}
			catch(Exception exp)
			{
				throw new Exception("DAB.GetProvider->" + exp.Message,exp);
			}
		}

		private string GetSchema()
		{
			try
			{
				return GetElementValue("SCHEMA");
			}
			catch
			{
				return "PRAEFERENZ";
			}
		}

		/// <summary>
		/// Gets the Database type which is used for OLEDB Connection String
		/// DB2/SQLBase 
		/// </summary>
		/// <returns>OLE type String</returns>
		private string GetOLEDBType()
		{
			try
			{
				return GetElementValue("DBTYPE");
			}
			catch
			{
				return "1";
			}
		}

		/// <summary>
		/// Gets the ConnectionString from config File .
		/// </summary>
		/// <returns></returns>
		private string GetConnectionString()
		{
			try
			{
				return GetElementValue("ConnectionString");
			}
			catch(Exception exp)
			{
				throw new Exception("DAB.GetConnectionString->" + exp.Message,exp);
			}
		}

		/// <summary>
		/// Gets the Element Value from the Configuration File 
		/// </summary>
		/// <param name="sElement"></param>
		/// <returns>Values of the Element</returns>
		private string GetElementValue(string sElement)
		{
			try
			{
				string sConfigFilePath,sPathFile;
				DataSet dsconnstr, dsPath;
				CacheDependency dependency;
				string sValue;

				// Inside a web request, each element is cached under its own name with a
				// dependency on the config file. Editing the file evicts the cached values, so
				// they are re-read on the next call.
				if ( HttpContext.Current != null) 
				{
					if ( HttpContext.Current.Cache[sElement] == null)
					{
						sConfigFilePath = AppDomain.CurrentDomain.BaseDirectory + "\\bin\\ConnConfig.config";
						try
						{
							sPathFile = Assembly.GetExecutingAssembly().CodeBase;
							sPathFile = sPathFile.Substring(0, sPathFile.LastIndexOf("/")).Replace("file:///","");
							// A Path.Config next to the assembly can redirect the config folder
							// through its BinDirPath, relative to the application base directory.
							// Any failure here silently keeps the default bin\ConnConfig.config.
							if (File.Exists(sPathFile + "/Path.Config"))
							{
								dsPath = new DataSet();
								dsPath.ReadXml(sPathFile + "/Path.Config");
								sConfigFilePath = AppDomain.CurrentDomain.BaseDirectory + dsPath.Tables[0].Rows[0]["BinDirPath"].ToString()  + "ConnConfig.config";
							}
						}
						catch
						{
						}

						dsconnstr = new DataSet();
						dsconnstr.ReadXml(sConfigFilePath);
						dependency = new CacheDependency(sConfigFilePath.Replace('/','\\'));
						// Only row 0 of the first table is read. In the web path, a missing DBTYPE
						// defaults to "1" and a missing SCHEMA to "PRAEFERENZ"; any other missing
						// element throws.
						if (dsconnstr.Tables[0].Columns.Contains(sElement))
						{
							sValue = dsconnstr.Tables[0].Rows[0][sElement].ToString();
							HttpContext.Current.Cache.Insert(sElement,sValue,dependency);
						}
						else
						{
							if (sElement.ToUpper() == "DBTYPE")
								HttpContext.Current.Cache.Insert(sElement,"1",dependency);
							else if (sElement.ToUpper() == "SCHEMA")
								HttpContext.Current.Cache.Insert(sElement,"PRAEFERENZ",dependency);
							else
								throw new Exception("Column '" + sElement + "' does not belong to table Config.");
						}
					}
					return HttpContext.Current.Cache[sElement].ToString();
				}
				else
				{
					// Outside a web request, the file is read on every call with no cache and no
					// defaults. A missing column throws here, and GetOLEDBType and GetSchema turn
					// that into their own defaults.
					sConfigFilePath = AppDomain.CurrentDomain.BaseDirectory + "\\bin\\ConnConfig.config";
					try
					{
						sPathFile = Assembly.GetExecutingAssembly().CodeBase;
						sPathFile = sPathFile.Substring(0, sPathFile.LastIndexOf("/")).Replace("file:///","");
						if (File.Exists(sPathFile + "/Path.Config"))
						{
							dsPath = new DataSet();
							dsPath.ReadXml(sPathFile + "/Path.Config");
							sConfigFilePath = AppDomain.CurrentDomain.BaseDirectory + dsPath.Tables[0].Rows[0]["BinDirPath"].ToString()  + "ConnConfig.config";
						}
					}
					catch
					{
					}

					dsconnstr = new DataSet();
					dsconnstr.ReadXml(sConfigFilePath);
					sValue = dsconnstr.Tables[0].Rows[0][sElement].ToString();
					return sValue;
				}
			}
			catch(Exception exp)
			{
				throw new Exception("DAB.GetElementValue->" + exp.Message,exp);
			}
		}

		/// <summary>
		/// Runs the session settings on the connection just opened
		/// </summary>
		private void SetSession()
		{
			// Runs on every connection this class opens. Connections are never reused outside a
			// transaction, so each plain command re-sends these statements.
			foreach (string sStatement in _SessionStatements)
			{
				IDbCommand cmd = _conn.CreateCommand();
				cmd.CommandText = sStatement;
				cmd.ExecuteNonQuery();
				cmd.Dispose();
			}
		}

		/// <summary>
		/// Indicates whether a transaction is in progress
		/// </summary>
		private bool IsInTransaction()
		{
			return _Trans != null;
		}

		/// <summary>
		/// Replaces the parameter placeholders in the Sql Text with the parameter names.
		/// </summary>
		/// <param name="sqlQuery">Query to be prepared</param>
		/// <param name="param">List of parameter to be used</param>
		/// <returns>Query with parameter names</returns>
		private	string PrepareCommandText (string sqlQuery,ArrayList param)
		{
			int i,j;
			string sParamName;
			// Only the SQL and Oracle providers get named placeholders. OLEDB and ODBC keep the
			// positional "?". Each "?" takes the next parameter's name in list order, and Oracle
			// turns "@" into ":". For example, "a=? AND b=?" with @a, @b gives "a=@a AND b=@b", or
			// "a=:a AND b=:b" on Oracle. Too few or too many "?" throws, and a "?" inside a string
			// literal also counts.
			if (_Provider == (int)Providers.SQL || _Provider == (int)Providers.ORACLE)
			{
				for (j=0; j <= param.Count - 1; j++)
				{
					if ((i = sqlQuery.IndexOf("?")) != -1)
					{
						sParamName = ((DataAccess.Parameter) param[j]).Name;
						if (_Provider == (int)Providers.ORACLE)
						{
							sParamName = sParamName.Replace("@",":");
						}
						sqlQuery = sqlQuery.Remove(i,1);
						sqlQuery = sqlQuery.Insert(i, sParamName);
					}
					else
					{
						throw new Exception("DAB.PrepareCommandText->No. of Parameter not matching supplied values..");
					}
				}			
				if (sqlQuery.IndexOf("?") != -1)
					throw new Exception("DAB.PrepareCommandText->No. of Parameter not matching supplied values..");
			}
			return sqlQuery;
		}

		/// <summary>
		/// Prepared the Command Object for Execution of Respective Query.
		/// </summary>
		/// <param name="cmd">Command Object</param>
		/// <param name="sqlQuery">Query to be Executed</param>
		/// <param name="param">List of Parameter to be used</param>
		private	void PrepareCommand(IDbCommand cmd, string sqlQuery, ArrayList param)
		{
			try
			{
				string sText = sqlQuery ;
				// Inside a transaction, commands share its open connection and get a 360 s
				// timeout. Otherwise each command opens a new connection, which the caller's
				// finally block closes.
				if (IsInTransaction())
				{
					cmd.Connection = _conn;
					cmd.CommandTimeout = 360;
					cmd.Transaction = _Trans;
					sText = sqlQuery;
				}
				else
				{
					_conn = GetConnection();
					cmd.Connection = _conn;
					_conn.Open();
					SetSession();
				}
				if (param != null)
				{
					// Stored procedures bind parameters by name, so their text has no "?" to
					// replace.
					if (cmd.CommandType != CommandType.StoredProcedure)
						sText = PrepareCommandText(sText,param);
					for (int i = 0; i <= param.Count -1 ;i++)
					{
						cmd.Parameters.Add(GetParameter((Parameter) param[i]));
					}
				}
				cmd.CommandText = sText;
			}
			catch(Exception exp)
			{
				throw new Exception("DAB.PrepareCommand->" + exp.Message,exp);
			}
		}

		/// <summary>
		/// Prepares Command TextFor Error Dialogue/Messages
		/// </summary>
		/// <param name="sqlQuery">String Error Statement</param>
		/// <param name="param">List of Parameter to be used</param>
		/// <returns>Error Query with parameter values</returns>
		private	string PrepareCommandTextForError(string sqlQuery,ArrayList param)
		{
			int i,j;
			string sParamName,sParamValue;
			if (param != null)
			{
				for (j=0; j <= param.Count - 1; j++)
				{
					if ((i = sqlQuery.IndexOf("?")) != -1)
					{
						sParamName = ((DataAccess.Parameter) param[j]).Name;
						sParamValue = Convert.ToString(((DataAccess.Parameter) param[j]).Value);
						if (_Provider == (int)Providers.ORACLE)
						{
							sParamName = sParamName.Replace("@",":");
						}
						sqlQuery = sqlQuery.Remove(i,1);
						sqlQuery = sqlQuery.Insert(i, sParamName + "=" + sParamValue);
					}
				}			
			}
			// This never throws on a count mismatch; parameters beyond the last "?" are ignored.
			// For example, "id=?" with @id = 5 gives ":QUERY:id=@id=5:ENDQUERY:".
			return ":QUERY:" + sqlQuery + ":ENDQUERY:" ;
		}

		#endregion

		#region Parameter Class

		public class Parameter
		{
			/// <summary>
			///  Name of the Parameter 
			/// </summary>
			public string Name;  
			/// <summary>
			///  Type of the Parameter 
			/// </summary>
			public DbType Type; 
			/// <summary>
			///  Size of the Parameter 
			/// </summary>
			public short Size = 0;
			/// <summary>
			/// Name of the Source Column(if any)
			/// </summary>
			public string SrcName =  "" ;
			/// <summary>
			///  Value of the Parameter 
			/// </summary>
			public  object Value = null;  
			/// <summary>
			///  Direction of the Parameter 
			/// </summary>
			public ParameterDirection ParamDirection = ParameterDirection.Input;
			/// <summary>
			/// Default constructor for Parameters
			/// </summary>
			public Parameter()
			{
			}
			/// <summary>
			/// Parameterized constructor for Parameters
			/// </summary>
			/// <param name="name">Name of the Parameter</param>
			/// <param name="type">Type of the Parameter</param>
			/// <param name="size">Size of the Parameter</param>
			/// <param name="direction">Direction of the Parameter</param>
			/// <param name="srcname">Name of the Source Column</param>
			/// <param name="objvalue">Value of the Parameter</param>
			public Parameter(string name, DbType type, short size, ParameterDirection direction, string srcname, object objvalue)
			{
				Name = name;
				ParamDirection = direction;
				Type = type;
				SrcName	= srcname ; 
				Value	= objvalue ;
				Size = size;
			}
		}

		#endregion

		#region Public Methods

		/// <summary>
		/// Executes a SQL statement that does not return a resultset.
		/// </summary>
		/// <param name="sqlQuery">Query to be executed</param>
		/// <param name="CmdType">Type of Command</param>
		/// <returns>No. of rows affected</returns>
		public int ExecuteNonQuery(string sqlQuery,CommandType CmdType)
		{
			try
			{
				return ExecuteNonQuery(sqlQuery, CmdType, null);
			}
			catch(Exception exp)
			{
				throw new Exception("DAB.ExecuteNonQuery->" + exp.Message,exp);
			}
		}

		/// <summary>
		/// Executes a SQL statement that does not return a resultset.
		/// </summary>
		/// <param name="sqlQuery">Query to be executed</param>
		/// <param name="CmdType">Type of Command</param>
		/// <param name="param">List of the Parameter to be used</param>
		/// <returns>No. of rows affected</returns>
		public int ExecuteNonQuery(string sqlQuery,CommandType CmdType,ArrayList param)
		{
			IDbCommand dbCmd = GetCommand();
			try
			{
				if (_Provider == (int)Providers.ORACLE)
				{
					// On Oracle, text containing any ';' is wrapped as an anonymous block unless
					// it starts with ALTER or BEGIN or ends with END;. For example, "UPDATE a SET
					// x=1; UPDATE b SET y=2" becomes "BEGIN UPDATE a SET x=1; UPDATE b SET y=2;
					// END;".
					string[] allquerys = sqlQuery.Split(';');
					if (allquerys.Length > 1)
					{
						if (!(sqlQuery.ToUpper().Trim().StartsWith("ALTER") || sqlQuery.ToUpper().Trim().StartsWith("BEGIN")) && !(sqlQuery.ToUpper().Trim().EndsWith("END;")) )
						{
							if (!sqlQuery.ToUpper().Trim().EndsWith(";"))
								sqlQuery = "BEGIN " + sqlQuery + "; END;";
							else
								sqlQuery = "BEGIN " + sqlQuery + " END;";
						}
					}
					// ExecuteNonQuery does not call ProcessSqlQuery, so only these Oracle-provider
					// rewrites apply here. The OLEDB DB2 and OLEDB Oracle rewrites are not made
					// for non-queries.
					sqlQuery  = sqlQuery.Replace("ISNULL","NVL");
					sqlQuery  = sqlQuery.Replace("getdate()","SYSDATE");
					sqlQuery = sqlQuery.Replace("dateadd(day,","dateadd('dd',");					
					sqlQuery = sqlQuery.Replace("dateadd(month,","dateadd('M',");
					sqlQuery = sqlQuery.Replace("dateadd(year,","dateadd('Y',");
					sqlQuery = sqlQuery.Replace("dateadd(hour,","dateadd('h',");
				}
				dbCmd.CommandType = CmdType;
				PrepareCommand(dbCmd, sqlQuery, param);
				return dbCmd.ExecuteNonQuery();
			}
			catch(Exception exp)
			{
				throw new Exception("DAB.ExecuteNonQuery->" + exp.Message,exp);
			}
			finally
			{
				// The connection stays open while a transaction is active, because Commit or
				// Rollback still needs it.
				if (!IsInTransaction())
				{
					_conn.Close();
					_conn.Dispose();
				}
				dbCmd.Dispose();
			}
		}

		/// <summary>
		/// Executes a SQL statement that Retrieves the desired Result Set.
		/// </summary>
		/// <param name="sqlQuery">Query to be Executed</param>
		/// <param name="CmdType">Type of Command</param>
		/// <returns>DataSet</returns>
		public DataSet Fill(string sqlQuery,CommandType CmdType)
		{
			try
			{
				// The three-argument Fill runs ProcessSqlQuery again. That is harmless, because
				// each rewrite's output no longer matches its own pattern, and the schema prefix
				// is skipped once present.
				sqlQuery = ProcessSqlQuery(sqlQuery,CmdType);
				return Fill(sqlQuery,CmdType,null);
			}
			catch(Exception exp)
			{
				throw new Exception("DAB.Fill->" + exp.Message,exp);
			}
		}

		/// <summary>
		/// Executes a SQL statement that Retrieves the desired Result Set.
		/// </summary>
		/// <param name="sqlQuery">Query to be Executed</param>
		/// <param name="param">List of Parameter to be used</param>
		/// <param name="CmdType">Type of Command</param>
		/// <returns>DataSet</returns>
		public DataSet Fill(string sqlQuery,CommandType CmdType,ArrayList param)
		{
			string sGivenQuery = sqlQuery;
			IDbCommand dbCmd = GetCommand();
			try
			{
				DataSet ds;
				ds = new DataSet();
				sqlQuery = ProcessSqlQuery(sqlQuery,CmdType);
				string[] allquerys = sqlQuery.Split(';');
				int i=0;
				// Oracle runs one statement per command, so the text is split on every ';' and
				// each non-empty piece is filled separately. The pieces land as Table1, Table2, …
				// in statement order. The parameter list is not passed to these sub-queries.
				if (_Provider == (int)Providers.ORACLE  && allquerys.Length > 1)
				{
					foreach (string sStatement in allquerys)
					{
						if (sStatement.Trim() != "")
						{
							i++;
							DataTable dt = Fill(sStatement,CommandType.Text).Tables[0].Copy();
							dt.TableName = "Table" + i.ToString();
							ds.Tables.Add(dt);
						}
					}
				}
				else
				{
					dbCmd.CommandType = CmdType;
					dbCmd.CommandTimeout = 360;
					PrepareCommand(dbCmd, sqlQuery, param);
					IDbDataAdapter adapt;
					adapt = GetDataAdapter(dbCmd);
					adapt.Fill(ds);
				}
				return ds;
			}
			catch(Exception exp)
			{
				// The error text uses the query as given, before any rewrites, with parameter
				// values filled in.
				sGivenQuery = PrepareCommandTextForError(sGivenQuery,param);
				throw new Exception("DAB.Fill->" + exp.Message + sGivenQuery ,exp);
			}
			finally
			{
				if (!IsInTransaction())
				{
					_conn.Close();
					_conn.Dispose();
				}
				dbCmd.Dispose();
			}
		}

		/// <summary>
		/// Executes a SQL statement and retrieves the first column of the first row in 
		/// the Result Set.
		/// </summary>
		/// <param name="sqlQuery">Query to be Executed</param>
		/// <param name="CmdType">Type of Command</param>
		/// <returns>First column of the first row</returns>
		public object ExecuteScalar(string sqlQuery,CommandType CmdType)
		{
			try
			{
				object oScalar = ExecuteScalar(sqlQuery,CmdType,null);
				int iScalar;
				if (_Provider == (int) Providers.ORACLE && oScalar != null)
				{
					// The Oracle provider returns NUMBER as decimal. Whole values that fit an int
					// are returned as int (42m → 42), while 3.5m or values beyond the int range
					// stay decimal. Converting again here is a no-op on an int.
					if (oScalar.GetType().Equals(System.Type.GetType("System.Decimal")) && int.TryParse(oScalar.ToString(),out iScalar))
						return iScalar;
					else
						return oScalar;
				}
				return oScalar;
			}
			catch(Exception exp)
			{
				throw new Exception("DAB.ExecuteScalar->" + exp.Message,exp);
			}
		}

		/// <summary>
		/// Executes a SQL statement and retrieves the first column of the first row in 
		/// the Result Set.
		/// </summary>
		/// <param name="sqlQuery">Query to be Executed</param>
		/// <param name="param">List of parameter to be used during Query Execution</param>
		/// <param name="CmdType">Type of Command</param>
		/// <returns>First column of the first row</returns>
		public object ExecuteScalar(string sqlQuery,CommandType CmdType,ArrayList param)
		{
			IDbCommand dbCmd = GetCommand();
			try
			{
				dbCmd.CommandType = CmdType;
				PrepareCommand(dbCmd, sqlQuery, param);
				object oScalar;
				oScalar = dbCmd.ExecuteScalar();
				int iScalar;
				if (_Provider == (int) Providers.ORACLE && oScalar != null)
				{
					if (oScalar.GetType().Equals(System.Type.GetType("System.Decimal")) && int.TryParse(oScalar.ToString(),out iScalar))
						return iScalar;
					else
						return oScalar;
				}
				return oScalar;
			}
			catch(Exception exp)
			{
				throw new Exception("DAB.ExecuteScalar->" + exp.Message,exp);
			}
			finally
			{
				if (!IsInTransaction())
				{
					_conn.Close();
					_conn.Dispose();
				}				
				dbCmd.Dispose();
			}
		}

		/// <summary>
		///  Used to Provide the Transaction Begins behaviours for the Transaction
		/// </summary>
		public void BeginTransaction()
		{
			// Opens a dedicated connection that all commands use until CommitTransaction or
			// RollbackTrans.
			try
			{
				_conn = GetConnection();
				_conn.Open();
				SetSession();
				_Trans = GetTransaction();
			}
			catch(Exception exp)
			{
				throw new Exception("DAB.BeginTransactions->" + exp.Message,exp);
			}
		}

		/// <summary>
		/// Provides the Transaction with Isolation Level specified
		/// </summary>
		/// <param name="Isolation">Isolation Level</param>
		public void BeginTransaction(IsolationLevel Isolation)
		{
			try
			{
				_conn = GetConnection();
				_conn.Open();
				SetSession();
				// Oracle offers only ReadCommitted and Serializable, so RepeatableRead is raised
				// to Serializable rather than failing.
				if (_Provider == (int) Providers.ORACLE && Isolation == IsolationLevel.RepeatableRead)
					Isolation = IsolationLevel.Serializable;
				_Trans = GetTransaction(Isolation);
			}
			catch(Exception exp)
			{
				throw new Exception("DAB.BeginTransactions->" + exp.Message,exp);
			}
		}

		/// <summary>
		/// used to Confirms/Commits the Transaction in progress
		/// </summary>
		public void CommitTransaction()
		{
			try
			{
				// Commit must come before Close. _Trans is cleared last so later commands open
				// their own connections. If Commit throws, _Trans stays set and the instance still
				// counts as in a transaction.
				_Trans.Commit();
				_conn.Close();
				_conn.Dispose();
				_Trans.Dispose();
				_Trans = null;
			}
			catch(Exception exp)
			{
				throw new Exception("DAB.CommitTransaction->" + exp.Message,exp);
			}
		}

		/// <summary>
		/// Provides the Transaction RollBack Facility for Current Transaction 
		/// </summary>
		public void RollbackTrans()
		{
			try
			{
				_Trans.Rollback();
				_conn.Close();
				_conn.Dispose();
				_Trans.Dispose();
				_Trans = null;
			}
			catch(Exception exp)
			{
				throw new Exception("DAB.RollbackTrans->" + exp.Message,exp);
			}
		}

		/// <summary>
		/// Encrypts the plain text with the given key, IV and algorithm.
		/// </summary>
		/// <param name="sPlainText">Text to encrypt</param>
		/// <param name="Key">Key</param>
		/// <param name="sIV">IV</param>
		/// <param name="EncryptionType">Encryption algorithm</param>
		/// <returns>Base64 encoded cipher text</returns>
		public static string Encrpyt(string sPlainText,string Key,string sIV,EncryptionAlgorithm EncryptionType)
		{
			try
			{
				byte[] AES_Key;
				byte[] AES_IV;
				byte[] BA_Text;
				byte[] byCipherText;
				Encryption.Encryptor Encr = new Encryption.Encryptor(EncryptionType);

				// ASCII encoding turns any non-ASCII character into '?', so such text does not
				// come back unchanged after a round trip.
				BA_Text = System.Text.Encoding.ASCII.GetBytes(sPlainText);
				AES_Key = System.Text.Encoding.ASCII.GetBytes(Key);
				AES_IV = System.Text.Encoding.ASCII.GetBytes(sIV);

				// Key and IV bytes are one per character. For TripleDES the key must be 16 or 24
				// bytes and the IV 8 bytes.
				Encr.IV = AES_IV;
				byCipherText = Encr.Encrypt(BA_Text,AES_Key);
				return Convert.ToBase64String(byCipherText);
			}
			catch(Exception exp)
			{
				throw new Exception("DAB.Encrypt->" + exp.Message,exp);
			}
		}

		/// <summary>
		/// Decrypts the cipher text with the given key, IV and algorithm.
		/// </summary>
		/// <param name="sCipherText">Base64 encoded cipher text</param>
		/// <param name="Key">Key</param>
		/// <param name="sIV">IV</param>
		/// <param name="EncryptionType">Encryption algorithm</param>
		/// <returns>Plain text</returns>
		public static string Decrypt(string sCipherText,string Key,string sIV,EncryptionAlgorithm EncryptionType)
		{
			try
			{
				Encryption.Decryptor Decr = new Encryption.Decryptor(EncryptionType);
				byte[] AES_Key = null;
				byte[] byCipherText = null;
				byte[] AES_IV = null;

				AES_Key = System.Text.Encoding.ASCII.GetBytes(Key);
				AES_IV = System.Text.Encoding.ASCII.GetBytes(sIV);
				byCipherText = Convert.FromBase64String(sCipherText);

				Decr.IV = AES_IV;
				byte[] BA_Text = Decr.Decrypt(byCipherText,AES_Key);
				return System.Text.Encoding.ASCII.GetString(BA_Text); 
			}
			catch(Exception exp)
			{
				throw new Exception("DAB.Decrypt->" + exp.Message,exp);
			}
		}

		#endregion
	}
}
