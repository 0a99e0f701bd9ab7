namespace Pelvedor
{
	/// <summary>
	/// Entry to the app's one Chrono, which keeps run-time switches, timings and counters.
	/// </summary>
	public static class Parallax
	{
		static readonly object initLock = new object ();
		static Chrono chrono;

		/// <summary>
		/// The shared Chrono, made on first use.
		/// </summary>
		public static Chrono InitChrono ()
		{
			lock (initLock) {
				if (chrono == null)
					chrono = new Chrono ();
				return chrono;
			}
		}
	}
}
