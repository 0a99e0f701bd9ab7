using System;

namespace Pelvedor
{
	/// <summary>
	/// Runs the action once when disposed.
	/// </summary>
	class Disposable : IDisposable
	{
		Action action;

		internal Disposable(Action action)
		{
			this.action = action;
		}

		public void Dispose()
		{
			var run = action;
			action = null;
			if (run != null)
				run();
		}
	}
}
