/*
 * Static shorthand that forwards every call to the object returned by Parallax.InitChrono. On and
 * Off pass a name; S and F pass a tag that may be null, to Sw and Fn; Inc and Dec pass a counter
 * name; and Report passes the builder to write into.
 */
using System.Text;
using Foundation;

namespace Pelvedor
{
	public static class P
	{
		#region On / Off
		public static void On(string what)
		{
			Parallax.InitChrono ().On(what);
		}

		public static void Off(string what)
		{
			Parallax.InitChrono ().Off(what);
		}
		#endregion


		#region Chrono
		public static void S(string tag =null)
		{
			Parallax.InitChrono ().Sw (tag);
		}

		public static void F(string tag = null)
		{
			Parallax.InitChrono ().Fn (tag);
		}
		#endregion

		#region Counters
		public static void Inc(string counter)
		{
			Parallax.InitChrono ().Inc (counter);
		}

		public static void Dec(string counter)
		{
			Parallax.InitChrono ().Dec (counter);
		}
		#endregion

		#region Reporting
		public static void Report (StringBuilder builder)
		{
			Parallax.InitChrono ().Report (builder);
		}
		#endregion
	}
}
