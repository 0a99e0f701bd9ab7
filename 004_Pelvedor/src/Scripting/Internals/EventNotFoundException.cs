using System;

namespace Pelvedor.Scripting.Internals
{
	/// <summary>
	/// A command method names a completion event (CompletedEventAttribute) that its class does not have.
	/// </summary>
	public class EventNotFoundException : Exception
	{
	}
}
