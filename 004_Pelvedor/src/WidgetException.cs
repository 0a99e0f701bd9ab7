using System;

namespace Pelvedor
{
	/// <summary>
	/// A widget cannot show its item as it is defined (e.g. its template misses a view it needs);
	/// the message says what is wrong.
	/// </summary>
	internal class WidgetException : Exception
	{
		internal WidgetException(WidgetBase widget, string message) : base(message)
		{
			Widget = widget;
		}

		/// <summary>
		/// The widget that found the fault.
		/// </summary>
		internal WidgetBase Widget { get; private set; }
	}
}
