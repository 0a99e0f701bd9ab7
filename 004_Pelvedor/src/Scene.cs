using System;
using UIKit;

namespace Pelvedor
{
	/// <summary>
	/// The screen a control is shown on: its controller, and the main thread it updates on.
	/// </summary>
	internal class Scene
	{
		internal WidgetBase Controller { get; private set; }

		/// <summary>
		/// The controller of the widget whose screens the scene is one of (a list and its detail);
		/// null when the screen stands alone.
		/// </summary>
		internal WidgetController WidgetController { get; set; }

		internal Scene(WidgetBase controller)
		{
			Controller = controller;
		}

		/// <summary>
		/// The scene of the screen that holds the view; null while the view is on none.
		/// </summary>
		internal static Scene Of(UIResponder view)
		{
			for (var responder = view; responder != null; responder = responder.NextResponder)
			{
				var controller = responder as WidgetBase;
				if (controller != null)
					return controller.Scene;
			}
			return null;
		}

		/// <summary>
		/// The row the screen shows (its selected item): the templates of its
		/// controls are filled from it.
		/// </summary>
		internal CMSListContent Data
		{
			get { return Controller.SelectedItem; }
		}

		/// <summary>
		/// The input controls bound to the screen's web-service parameters, in the order they bound.
		/// </summary>
		internal System.Collections.Generic.List<IInputControl> Inputs { get; } = new System.Collections.Generic.List<IInputControl>();

		/// <summary>
		/// Binds the input control to the screen: its value goes with the screen's parameters.
		/// </summary>
		internal void TryAttachInputParameter(IInputControl input)
		{
			if (!Inputs.Contains(input))
				Inputs.Add(input);
		}

		internal void BeginInvokeOnMainThread(Action action)
		{
			Controller.BeginInvokeOnMainThread(action);
		}
	}
}
