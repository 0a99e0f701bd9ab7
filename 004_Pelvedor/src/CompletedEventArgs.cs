using System;
using System.Collections.Generic;

namespace Pelvedor {
	/// <summary>
	/// Updates is not set by the constructor and stays null until assigned.
	/// </summary>
	internal class CompletedEventArgs : EventArgs
	{
		public Exception Error { get; set; }
		public bool Cancelled { get; set; }
		public List<string> Updates { get; set; }

		/// <summary>
		/// How the work ended, and the application it ended with.
		/// </summary>
		public CompletionStatus Completion { get; set; }
		public ApplicationInfo Application { get; set; }

		public CompletedEventArgs(Exception error, bool cancelled)
		{
			Error = error;
			Cancelled = cancelled;
		}

		/// <summary>
		/// What the work brought back; null when it brings nothing.
		/// </summary>
		public object[] Results { get; set; }
	}
}
