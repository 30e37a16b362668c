/*
 * Decides whether the product may run by reading the first ProdExp row, decrypting its PrdExpInfo
 * value with ENCUtil, and accepting either the registered marker text or an end date not yet
 * passed.
 */
using System;
using System.Data;

namespace DataAccessBlock
{
	/// <summary>
	/// Checks whether the product registration is valid or has expired.
	/// </summary>
	public class ProductExpire
	{
		public ProductExpire()
		{
		}

		public static bool CheckExpire()
		{
			try
			{
				DataAccess da = new DataAccess();
				DataTable dt = da.Fill("SELECT * FROM ProdExp",CommandType.Text).Tables[0];
				string sQuery = null;

				// An empty table fails the check.
				if (dt.Rows.Count > 0)
					sQuery = dt.Rows[0]["PrdExpInfo"].ToString();
				else
					return false;
				try
				{
					sQuery = ENCUtil.Decrypt(sQuery);
					if (sQuery.ToString().ToUpper() == "THIS IS A REGISTERED PRODUCT")
						return true;
				}
				catch
				{
					return false;
				}
				// The text before any colon must be year.month.day; any other shape fails.
				sQuery = sQuery.Split(':')[0];
				string[] array = sQuery.Split('.');
				DateTime dtEnd;
				if (array.Length == 3)
				{
					dtEnd = new DateTime(int.Parse(array[0]),int.Parse(array[1]),int.Parse(array[2]));
				}
				else
				{
					return false;
				}
				DateTime date = DateTime.Now;
				// Time of day is dropped so the end date itself still counts as valid.
				DateTime dtToday = new DateTime(date.Year,date.Month,date.Day);
				if (dtToday > dtEnd) 
					return false;

				return true;
			}
			catch(Exception exp)
			{
				throw exp;
			}
		}
	}
}
