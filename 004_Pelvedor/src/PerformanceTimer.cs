using System;
using System.Diagnostics;

namespace Pelvedor
{
	/// <summary>
	/// Use me as an alternative to stopwatch only monitoring the whole code block from when PerformanceTimer
	/// is initilaized until Dispose. 
	/// </summary>
	/// <example>using (new PerformanceTimer("Name of test")) { ... content... }</example>
	internal class PerformanceTimer : IDisposable
	{
		private readonly string name;
		private readonly long started;
		private readonly long memory;
		private readonly int warningTimeout;
		private readonly string warningMessage;
		private Func<string> extraInfo;
		private bool logOutput;

		public PerformanceTimer () {
#if DEBUG
			started = DateTime.Now.Ticks / TimeSpan.TicksPerMillisecond;
			logOutput = true;
#endif
		}

		public PerformanceTimer (string name, Func<string> extraInfo)
		{
			this.name = name;
			this.extraInfo = extraInfo;
#if DEBUG
			var user = System.Environment.GetEnvironmentVariable ("USER");
			started = DateTime.Now.Ticks / TimeSpan.TicksPerMillisecond;
			logOutput = user == "userA" || user == "userB" || user == "userC" || user == "userD";
			memory = Memory.TryGetAvailable ();
#endif
		}

		public PerformanceTimer (string name, bool overrideSymbol = false) {
			this.name = name;
#if DEBUG
			var user = System.Environment.GetEnvironmentVariable ("USER");
			started = DateTime.Now.Ticks / TimeSpan.TicksPerMillisecond;
			logOutput = overrideSymbol || user == "userA" || user == "userB" || user == "userC" || user == "userD";
			memory = Memory.TryGetAvailable ();
#endif
		}

		/// <summary>
		/// Throws a warning if the timer is not disposed before timeout.</summary>
		/// <param name="name">Name.</param>
		/// <param name="warningTimeout">Warning timeout in ms.</param>
		/// <param name="warningMessage">Warning message.</param>
		public PerformanceTimer (string name, int warningTimeout, string warningMessage) {
			this.name = name;
			this.warningTimeout = warningTimeout;
			this.warningMessage = warningMessage;
			started = DateTime.Now.Ticks / TimeSpan.TicksPerMillisecond;
#if DEBUG
			var user = System.Environment.GetEnvironmentVariable ("USER");
			logOutput = user == "userA" || user == "userB" || user == "userC" || user == "userD";
			memory = Memory.TryGetAvailable ();
#endif
		}

		private void Dispose (bool disposing)
		{
			var threshold = DateTime.Now.Ticks / TimeSpan.TicksPerMillisecond - this.started;

			if (warningTimeout > 0 && threshold > warningTimeout) {
				Debug.Warning ("Warning timeout: {0} timed out after {1}ms: {2}", this.name, warningTimeout, warningMessage);
			}
#if DEBUG
			if (logOutput) {
				string timeInformation = string.Format ("{0}ms ", threshold, name);
				long currentMemory = Memory.TryGetAvailable ();
				var memoryInformation = memory != 0 ? String.Format (" (memory: {0} AVAILABLE)", currentMemory) : String.Empty;
				var extraInformation = this.extraInfo != null ? String.Format ("\n  {0}", this.extraInfo ()) : String.Empty;
				Debug.TraceFormat ("PERF:\t{0}\t{1}{2}{3}", name, timeInformation, memoryInformation, extraInformation);
			}
#endif
        }

		public void Dispose ()
		{
			this.Dispose (true);
		}
	}
}
