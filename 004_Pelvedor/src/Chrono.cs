using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Text;

namespace Pelvedor
{
	/// <summary>
	/// Named switches, named stopwatches (Sw starts, Fn stops and adds the time) and named counters,
	/// written out by Report. A null tag is the unnamed stopwatch "".
	/// </summary>
	public class Chrono
	{
		readonly object sync = new object ();
		readonly HashSet<string> switches = new HashSet<string> ();
		readonly Dictionary<string, Stopwatch> running = new Dictionary<string, Stopwatch> ();
		readonly Dictionary<string, long> elapsed = new Dictionary<string, long> ();
		readonly Dictionary<string, int> laps = new Dictionary<string, int> ();
		readonly Dictionary<string, int> counters = new Dictionary<string, int> ();

		public void On (string what)
		{
			lock (sync)
				switches.Add (what ?? string.Empty);
		}

		public void Off (string what)
		{
			lock (sync)
				switches.Remove (what ?? string.Empty);
		}

		public bool IsOn (string what)
		{
			lock (sync)
				return switches.Contains (what ?? string.Empty);
		}

		public void Sw (string tag)
		{
			tag = tag ?? string.Empty;
			lock (sync)
				running [tag] = Stopwatch.StartNew ();
		}

		/// <summary>
		/// Stops the stopwatch of tag and adds its time; a tag never started is ignored.
		/// </summary>
		public void Fn (string tag)
		{
			tag = tag ?? string.Empty;
			lock (sync) {
				Stopwatch watch;
				if (!running.TryGetValue (tag, out watch))
					return;
				running.Remove (tag);
				watch.Stop ();
				long total;
				elapsed.TryGetValue (tag, out total);
				elapsed [tag] = total + watch.ElapsedMilliseconds;
				int count;
				laps.TryGetValue (tag, out count);
				laps [tag] = count + 1;
			}
		}

		public void Inc (string counter)
		{
			Add (counter, 1);
		}

		public void Dec (string counter)
		{
			Add (counter, -1);
		}

		void Add (string counter, int delta)
		{
			counter = counter ?? string.Empty;
			lock (sync) {
				int value;
				counters.TryGetValue (counter, out value);
				counters [counter] = value + delta;
			}
		}

		/// <summary>
		/// One line per switch that is on, per stopwatch (total ms and times run) and per counter.
		/// </summary>
		public void Report (StringBuilder builder)
		{
			lock (sync) {
				foreach (var what in switches.OrderBy (s => s))
					builder.AppendLine ("on " + what);
				foreach (var tag in elapsed.Keys.OrderBy (s => s))
					builder.AppendLine (string.Format (CultureInfo.InvariantCulture, "time {0}: {1}ms in {2}", tag, elapsed [tag], laps [tag]));
				foreach (var counter in counters.Keys.OrderBy (s => s))
					builder.AppendLine (string.Format (CultureInfo.InvariantCulture, "count {0}: {1}", counter, counters [counter]));
			}
		}
	}
}
