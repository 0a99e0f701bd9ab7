using System.Collections.Generic;

namespace Pelvedor
{
	/// <summary>
	/// A screen that saves its state and takes it back when the app is restored.
	/// </summary>
	internal interface IAMStateFull
	{
		void LoadState(Dictionary<string, object> value);
	}
}
