/*
 * Writes a temporary config for each case and checks how DataAccess picks its provider and DB
 * type, which SQL fragments it builds for string joining and padding, how it rewrites SQL and
 * parameters for Oracle, and what its error message holds when Fill fails.
 */
using System;
using System.Collections;
using System.Data;
using Xunit;

namespace DataAccessBlock.Tests
{
	/// <summary>
	/// The provider branches and the error path, with configs that each test writes.
	/// </summary>
	public class ProviderTests
	{
		private const string sOracle = "Data Source=orcl;User Id=dab;Password=dab;";
		/// <summary>
		/// Five no-break spaces, because PaddingConstant is set to "5" in the tests.
		/// </summary>
		private static readonly string sNBSP = new string('\u00A0',5);

		/// <summary>
		/// A connection string key decides the provider ahead of the config. For example,
		/// Driver={PostgreSQL Unicode} with config "2" gives 3. "Server=x;Database=y;" has no such
		/// key, so config "2" stays 2. DB_Type follows DBTYPE when it is given and is 1 otherwise.
		/// </summary>
		[Theory]
		[InlineData("Driver={PostgreSQL Unicode};Server=x;","2",null,3,1)]
		[InlineData("DSN=dab;Uid=dab;","1",null,3,1)]
		[InlineData("Provider=SQLOLEDB;Data Source=x;","3","2",1,2)]
		[InlineData("Server=x;Database=y;","2",null,2,1)]
		public void ProviderComesFromConnectionStringKeysElseConfig(string sConnString, string sProvider, string sDBType, int iProvider, int iDBType)
		{
			using (new Config(sConnString,sProvider,sDBType))
			{
				DataAccess da = new DataAccess();
				Assert.Equal(iProvider,da.Provider);
				Assert.Equal(iDBType,da.DB_Type);
			}
		}

		/// <summary>
		/// For example, Server=x with provider 2 gives "+" as the join and substring with LEN.
		/// DBTYPE 5 gives SUBSTR with LEN, and DBTYPE 0 behaves like no DBTYPE at all.
		/// </summary>
		[Theory]
		[InlineData("Provider=SQLOLEDB;Data Source=x;","1","2","||"," @SUBSTRING('","',1,5-@LENGTH(col))")]
		[InlineData("Driver={PostgreSQL Unicode};","3",null,"||"," SUBSTR('","',1,5-LENGTH(col))")]
		[InlineData("Server=x;","2",null,"+"," substring('","',1,5-LEN(col))")]
		[InlineData("Provider=VFPOLEDB;Data Source=x;","1","5","||"," SUBSTR('","',1,5-LEN(col))")]
		[InlineData("Driver={PostgreSQL Unicode};","3","0","||"," SUBSTR('","',1,5-LENGTH(col))")]
		public void SqlFragmentsFollowProvider(string sConnString, string sProvider, string sDBType, string sJoin, string sPadStart, string sPadEnd)
		{
			using (new Config(sConnString,sProvider,sDBType))
			{
				DataAccess da = new DataAccess();
				da.PaddingConstant = "5";
				da.PaddingVariable = "col";
				Assert.Equal(sJoin,da.ColumnJoinConst);
				Assert.Equal(sPadStart + sNBSP + sPadEnd,da.PaddingConstant);
			}
		}

		[Fact]
		public void PaddingPadsOnPostgreSql()
		{
			DataAccess da = new DataAccess();
			da.PaddingConstant = "5";
			da.PaddingVariable = "col";
			string sQuery = "SELECT col " + da.ColumnJoinConst + da.PaddingConstant + " FROM (SELECT 'ab' AS col) t";
			// On PostgreSQL, 'ab' padded to width 5 gains 3 no-break spaces.
			Assert.Equal("ab" + new string('\u00A0',3),da.ExecuteScalar(sQuery,CommandType.Text));
		}

		[Fact]
		public void OracleGetsRewrittenSqlAndNamedParameters()
		{
			using (new Config(sOracle,"4"))
			{
				DataAccess da = new DataAccess();
				DataTable dt = da.Fill("SELECT ISNULL(a,0), getdate(), dateadd(day,1,d) FROM t WHERE a = ?",CommandType.Text,PostgreSqlTests.Params("x")).Tables[0];
				// The Oracle stub returns the text it received, so this row holds the rewritten
				// SQL: ISNULL becomes NVL, getdate() becomes SYSDATE, day becomes 'dd', and ?
				// becomes :p0.
				Assert.Equal("SELECT NVL(a,0), SYSDATE, dateadd('dd',1,d) FROM t WHERE a = :p0",dt.Rows[0]["CommandText"]);

				// The semicolon splits the text into two statements, each filling its own table
				// named Table1 and Table2. The second keeps its leading space.
				DataSet ds = da.Fill("SELECT 1 FROM a; SELECT 2 FROM b",CommandType.Text);
				Assert.Equal(new string[] { "Table1", "Table2" },new string[] { ds.Tables[0].TableName, ds.Tables[1].TableName });
				Assert.Equal(" SELECT 2 FROM b",ds.Tables[1].Rows[0]["CommandText"]);

				// Zero values or two values for a single placeholder both throw.
				foreach (ArrayList param in new ArrayList[] { PostgreSqlTests.Params(), PostgreSqlTests.Params(1,2) })
				{
					Exception exp = Assert.Throws<Exception>(() => da.Fill("SELECT a FROM t WHERE a = ?",CommandType.Text,param));
					Assert.Contains("No. of Parameter not matching supplied values..",exp.Message);
				}
			}
		}

		[Fact]
		public void FailedFillShowsQueryWithValues()
		{
			Exception exp = Assert.Throws<Exception>(() => new DataAccess().Fill("SELECT a FROM NoSuchTable WHERE a = ? AND b = ?",CommandType.Text,PostgreSqlTests.Params(1,"x")));
			Assert.StartsWith("DAB.Fill->",exp.Message);
			// The message ends with the query, each ? replaced by the parameter's name=value.
			Assert.EndsWith(":QUERY:SELECT a FROM NoSuchTable WHERE a = @p0=1 AND b = @p1=x:ENDQUERY:",exp.Message);
		}
	}
}
