using System;
using System.Collections.Generic;

namespace Pelvedor
{
	/// <summary>
	/// Errors met where the work goes on, kept to be looked at later.
	/// </summary>
	internal static class ErrorCollection
	{
		static readonly List<Exception> collected = new List<Exception>();

		internal static void AddToCollectedErrors(this Exception exception)
		{
			lock (collected)
				collected.Add(exception);
			Console.WriteLine("error collected: " + exception.Message);
		}

		internal static IList<Exception> CollectedErrors
		{
			get { lock (collected) return collected.ToArray(); }
		}
	}
}
