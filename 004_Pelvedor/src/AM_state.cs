using Pelvedor.Services;

namespace Pelvedor
{
	/// <summary>
	/// The state flag of the application: what it is busy with (e.g. installing an update) and the
	/// message that says so. One state exists per process (Current).
	/// </summary>
	internal class AM_state
	{
		static readonly AM_state current = new AM_state();

		internal static AM_state Current
		{
			get { return current; }
		}

		readonly object sync = new object();

		/// <summary>
		/// The flag set last; None when no flag is set.
		/// </summary>
		internal AMFlagType Flag { get; private set; }

		/// <summary>
		/// The message of the flag set last; null when no flag is set.
		/// </summary>
		internal string Message { get; private set; }

		internal void WriteFlag(MessageType type, string message, AMFlagType flag)
		{
			lock (sync)
			{
				Flag = flag;
				Message = message;
			}
			Debug.Log(type, "State {0}: {1}", flag, message);
		}

		internal void ClearFlag(MessageType type)
		{
			lock (sync)
			{
				if (Flag == AMFlagType.None)
					return;
				Debug.Log(type, "State {0} cleared", Flag);
				Flag = AMFlagType.None;
				Message = null;
			}
		}
	}
}
