using System;
using System.Reflection;

namespace Pelvedor
{
	/// <summary>
	/// Marks what a data widget does when its data is there: its InternalUpdateForm, the method
	/// it shows the data in.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class | AttributeTargets.Method)]
	class DataTriggerAttribute : Attribute
	{
		internal DataTriggerAttribute(object widget)
		{
			Widget = widget;
		}

		internal object Widget { get; private set; }

		internal void Run()
		{
			var method = Widget.GetType().GetMethod("InternalUpdateForm", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
			if (method != null)
				method.Invoke(Widget, null);
		}
	}
}
