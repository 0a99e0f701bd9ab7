using System;

namespace Pelvedor
{
	/// <summary>
	/// One kind of app-wide message: the last value published and the handlers that follow it.
	/// </summary>
	internal class MessageChannel<T>
	{
		internal event Action<T> Published;

		internal T LastValue { get; private set; }

		internal void PublishEvent(T value)
		{
			LastValue = value;
			Published?.Invoke(value);
		}
	}
}
