/*
 * Runs against the database in the shipped config. The constructor creates TestRows with rows
 * (1,'a') and (2,'b') before each test, and Dispose drops the table afterwards, so every test
 * starts from those two rows.
 */
using System;
using System.Collections;
using System.Data;
using Xunit;

namespace DataAccessBlock.Tests
{
	/// <summary>
	/// Fill, ExecuteNonQuery, ExecuteScalar, transactions, ENCUtil and CheckExpire on PostgreSQL through ODBC with the shipped config.
	/// </summary>
	public class PostgreSqlTests : IDisposable
	{
		public PostgreSqlTests()
		{
			DataAccess da = new DataAccess();
			da.ExecuteNonQuery("CREATE TABLE TestRows (Id INT, Name VARCHAR(20))",CommandType.Text);
			da.ExecuteNonQuery("INSERT INTO TestRows VALUES (1,'a'),(2,'b')",CommandType.Text);
		}

		public void Dispose()
		{
			new DataAccess().ExecuteNonQuery("DROP TABLE TestRows",CommandType.Text);
		}

		public static ArrayList Params(params object[] aValues)
		{
			ArrayList param = new ArrayList();
			for (int i = 0; i < aValues.Length; i++)
				param.Add(new DataAccess.Parameter("@p" + i,aValues[i] is int ? DbType.Int32 : DbType.String,0,ParameterDirection.Input,"",aValues[i]));
			return param;
		}

		private static int Count(DataAccess da)
		{
			return Convert.ToInt32(da.ExecuteScalar("SELECT COUNT(*) FROM TestRows",CommandType.Text));
		}

		[Fact]
		public void FillTakesParameters()
		{
			// With values 2 and "z", only the row with Id 2 matches, so exactly one row, "b",
			// comes back.
			DataTable dt = new DataAccess().Fill("SELECT Name FROM TestRows WHERE Id = ? OR Name = ? ORDER BY Id",CommandType.Text,Params(2,"z")).Tables[0];
			Assert.Single(dt.Rows);
			Assert.Equal("b",dt.Rows[0]["Name"]);
		}

		[Fact]
		public void ExecuteNonQueryChangesRows()
		{
			DataAccess da = new DataAccess();
			// Only the row with Id 1 is updated, so one row is affected.
			Assert.Equal(1,da.ExecuteNonQuery("UPDATE TestRows SET Name = ? WHERE Id = ?",CommandType.Text,Params("c",1)));
			Assert.Equal("c",da.ExecuteScalar("SELECT Name FROM TestRows WHERE Id = 1",CommandType.Text));
		}

		[Fact]
		public void ExecuteScalarGivesFirstColumn()
		{
			Assert.Equal(2,Count(new DataAccess()));
		}

		[Fact]
		public void TransactionCommitsAndRollsBack()
		{
			DataAccess da = new DataAccess();
			da.BeginTransaction();
			da.ExecuteNonQuery("INSERT INTO TestRows VALUES (3,'c')",CommandType.Text);
			da.CommitTransaction();
			Assert.Equal(3,Count(da));

			da.BeginTransaction(IsolationLevel.ReadCommitted);
			da.ExecuteNonQuery("DELETE FROM TestRows",CommandType.Text);
			// Inside the open transaction this DataAccess already sees the delete. A separate
			// DataAccess still counts the 3 committed rows.
			Assert.Equal(0,Count(da));
			Assert.Equal(3,Count(new DataAccess()));
			da.RollbackTrans();
			// After the rollback the deleted rows are back.
			Assert.Equal(3,Count(da));
		}

		[Fact]
		public void ENCUtilRoundTrips()
		{
			string sCipher = ENCUtil.Encrpyt("Some text: 1.2.3");
			Assert.NotEqual("Some text: 1.2.3",sCipher);
			Assert.Equal("Some text: 1.2.3",ENCUtil.Decrypt(sCipher));
		}

		[Fact]
		public void CheckExpireRefusesMissingUnreadableAndExpiredRows()
		{
			DataAccess da = new DataAccess();
			try
			{
				// ProdExp starts empty, which counts as not registered. Each loop pass then leaves
				// a single row that must also be refused: unencrypted text, an encrypted value
				// whose date has passed, and encrypted text with no date.
				Assert.False(ProductExpire.CheckExpire());
				foreach (string sInfo in new string[] { "plain text", ENCUtil.Encrpyt("2020.1.31:x"), ENCUtil.Encrpyt("no date") })
				{
					da.ExecuteNonQuery("DELETE FROM ProdExp",CommandType.Text);
					da.ExecuteNonQuery("INSERT INTO ProdExp (PrdExpInfo) VALUES (?)",CommandType.Text,Params(sInfo));
					Assert.False(ProductExpire.CheckExpire());
				}
			}
			finally
			{
				// Clears ProdExp even when an assertion fails, so later runs start from an empty
				// table.
				da.ExecuteNonQuery("DELETE FROM ProdExp",CommandType.Text);
			}
		}
	}
}
