/*
 * Test helper that writes a minimal ConnConfig.config with a connection string, a provider and an
 * optional DBTYPE. The shipped file's text is read once, when the class is first used, and Dispose
 * writes it back, so a using block restores it. Parallel test runs are turned off for the
 * assembly, so tests that rewrite this one file don't overlap.
 */
using System;
using System.IO;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace DataAccessBlock.Tests
{
	/// <summary>
	/// Rewrites bin/ConnConfig.config for a test and puts the shipped one back when disposed.
	/// </summary>
	public class Config : IDisposable
	{
		public static readonly string sPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory,"bin","ConnConfig.config");
		private static readonly string sShipped = File.ReadAllText(sPath);

		public Config(string sConnString, string sProvider, string sDBType = null)
		{
			Write(sPath,sConnString,sProvider,sDBType);
		}

		public static void Write(string sFile, string sConnString, string sProvider, string sDBType = null)
		{
			// When sDBType is null the DBTYPE element is left out entirely.
			File.WriteAllText(sFile,"<Configuration><Config><ConnectionString>" + sConnString + "</ConnectionString><Provider>" + sProvider + "</Provider>"
				+ (sDBType == null ? "" : "<DBTYPE>" + sDBType + "</DBTYPE>") + "</Config></Configuration>");
		}

		public void Dispose()
		{
			File.WriteAllText(sPath,sShipped);
		}
	}
}
