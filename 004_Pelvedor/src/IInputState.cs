using System;

namespace Pelvedor
{
	/// <summary>
	/// The state of the user's input in the running app, kept in the service container.
	/// </summary>
	internal interface IInputState
	{
	}
}
