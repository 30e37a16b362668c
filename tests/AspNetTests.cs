/*
 * Checks that DataAccess inside an ASP.NET request caches its settings and picks up a changed
 * config. The test builds a temporary web root whose bin folder holds copies of the test DLLs and
 * a ConnConfig.config for provider 4. It hosts AspNetHost there through ApplicationHost, reads the
 * provider and the cache entries, then rewrites the config for provider 2. Finally it checks that
 * the cached values follow the new file.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Web;
using System.Web.Hosting;
using Xunit;

namespace DataAccessBlock.Tests
{
	/// <summary>
	/// Runs inside Mono's in-process ASP.NET application and reads the settings in a request.
	/// </summary>
	public class AspNetHost : MarshalByRefObject
	{
		public string[] Read()
		{
			// A fresh context is made on every Read, so each call acts as a new request whose
			// Cache the returned entries come from.
			HttpContext.Current = new HttpContext(new SimpleWorkerRequest("","",TextWriter.Null));
			DataAccess da = new DataAccess();
			return new string[] { da.Provider.ToString(), (string) HttpContext.Current.Cache["Provider"],
				(string) HttpContext.Current.Cache["DBTYPE"], (string) HttpContext.Current.Cache["SCHEMA"] };
		}
	}

	public class AspNetTests
	{
		[Fact]
		public void RequestCachesSettingsUntilConfigChanges()
		{
			string sRoot = Path.Combine(Path.GetTempPath(),"dab-web-" + Guid.NewGuid().ToString("N"));
			string sBin = Path.Combine(sRoot,"bin");
			Directory.CreateDirectory(sBin);
			try
			{
				foreach (string sFile in Directory.GetFiles(AppDomain.CurrentDomain.BaseDirectory,"*.dll"))
					File.Copy(sFile,Path.Combine(sBin,Path.GetFileName(sFile)));
				string sConfig = Path.Combine(sBin,"ConnConfig.config");
				Config.Write(sConfig,"Data Source=orcl;","4");
				AspNetHost host = (AspNetHost) ApplicationHost.CreateApplicationHost(typeof(AspNetHost),"/",sRoot);
				Assert.Equal(new string[] { "4", "4", "1", "PRAEFERENZ" },host.Read());

				Config.Write(sConfig,"Data Source=orcl;","2");
				Stopwatch sw = Stopwatch.StartNew();
				// The change is picked up only after the cached settings are dropped, so the loop
				// polls. It gives up after 10 seconds and leaves the failure to the assertion that
				// follows.
				while (host.Read()[0] != "2" && sw.Elapsed.TotalSeconds < 10)
					Thread.Sleep(100);
				// Under provider 2 the SCHEMA entry is expected to be gone.
				Assert.Equal(new string[] { "2", "2", "1", null },host.Read());
			}
			finally
			{
				// Removes the temporary root, the copied DLLs included, even when an assertion
				// fails.
				Directory.Delete(sRoot,true);
			}
		}
	}
}
