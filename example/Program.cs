/*
 * Creates table Names if it is absent and inserts each command-line argument as its own row inside
 * one transaction. A second DataAccess then reads the rows back sorted by name, prints them and
 * their count, and prints what ProductExpire.CheckExpire returns. Any exception's message goes to
 * standard error with exit code 1, and success returns 0.
 */
using System;
using System.Collections;
using System.Data;
using DataAccessBlock;

namespace Example
{
	/// <summary>
	/// Stores each command-line argument in table Names and prints what the table holds.
	/// </summary>
	class Program
	{
		static int Main(string[] args)
		{
			try
			{
				DataAccess da = new DataAccess();
				da.ExecuteNonQuery("CREATE TABLE IF NOT EXISTS Names (Name VARCHAR(50))",CommandType.Text);
				da.BeginTransaction();
				foreach (string sName in args)
				{
					ArrayList param = new ArrayList();
					// The SQL uses a positional ?, so the value goes in by its place in the list,
					// not by the name @Name.
					param.Add(new DataAccess.Parameter("@Name",DbType.String,50,ParameterDirection.Input,"",sName));
					da.ExecuteNonQuery("INSERT INTO Names (Name) VALUES (?)",CommandType.Text,param);
				}
				da.CommitTransaction();

				da = new DataAccess();
				foreach (DataRow dr in da.Fill("SELECT Name FROM Names ORDER BY Name",CommandType.Text).Tables[0].Rows)
					Console.WriteLine(dr["Name"]);
				Console.WriteLine("Count: " + da.ExecuteScalar("SELECT COUNT(*) FROM Names",CommandType.Text));
				Console.WriteLine("Registered and not expired: " + ProductExpire.CheckExpire());
				return 0;
			}
			catch(Exception exp)
			{
				Console.Error.WriteLine(exp.Message);
				return 1;
			}
		}
	}
}
