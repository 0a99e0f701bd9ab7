using System.Diagnostics;

namespace Pelvedor
{
	/// <summary>
	/// Traces the steps of a cache with the time since the cache was made.
	/// </summary>
	internal class CacheTimer
	{
		readonly Stopwatch watch = Stopwatch.StartNew();
		readonly string name;

		internal CacheTimer(string name)
		{
			this.name = name;
		}

		internal void Tick(string message)
		{
			Debug.TraceFormat("[{0} {1} ms] {2}", name, watch.ElapsedMilliseconds, message);
		}

		internal void Tick(string message, object context)
		{
			Debug.TraceFormat("[{0} {1} ms] {2} ({3})", name, watch.ElapsedMilliseconds, message, context);
		}
	}
}
