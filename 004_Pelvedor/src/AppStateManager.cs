using System;
using System.Collections.Generic;
using System.Linq;
using UIKit;

namespace Pelvedor
{
	/// <summary>
	/// The saved state of the app's screens: pieces of state by key, the state of screen types,
	/// and the page each menu showed, kept while the app runs and given back on a restore.
	/// </summary>
	internal class AppStateManager
	{
		readonly HashSet<Type> statefullTypes = new HashSet<Type>();
		readonly Dictionary<Type, Dictionary<string, object>> controllerStates = new Dictionary<Type, Dictionary<string, object>>();
		readonly Dictionary<string, StateFullItem> items = new Dictionary<string, StateFullItem>();
		readonly Dictionary<string, int> pageStates = new Dictionary<string, int>();
		readonly List<object> widgetsInState = new List<object>();

		/// <summary>
		/// Saved items by the screen they are mounted on.
		/// </summary>
		internal readonly Dictionary<UIViewController, object> TheStateItems = new Dictionary<UIViewController, object>();

		/// <summary>
		/// Whether the resources of the restored screens are loaded already.
		/// </summary>
		internal bool RecourceLoaded { get; set; }

		/// <summary>
		/// Every screen and item saved so far.
		/// </summary>
		internal IEnumerable<object> GetWidgetsInState { get { return widgetsInState; } }

		/// <summary>
		/// Registers a screen type that keeps state; true only the first time.
		/// </summary>
		internal bool RegisterStateFullViewController(Type type)
		{
			return statefullTypes.Add(type);
		}

		/// <summary>
		/// Saves the state of a screen type, replacing what was saved before.
		/// </summary>
		internal void RestoreState(Type type, Dictionary<string, object> state)
		{
			controllerStates[type] = state;
		}

		internal bool ViewControllerHasState(Type type)
		{
			return controllerStates.ContainsKey(type);
		}

		/// <summary>
		/// Hands a screen the state saved for its type, when it keeps state.
		/// </summary>
		internal void RestoreViewControllerState(UIViewController controller)
		{
			Dictionary<string, object> state;
			var stateFull = controller as IAMStateFull;
			if (stateFull != null && controllerStates.TryGetValue(controller.GetType(), out state))
				stateFull.LoadState(state);
		}

		internal bool HasState(string title)
		{
			return title != null && pageStates.ContainsKey(title);
		}

		/// <summary>
		/// The position of the page saved under the menu's title.
		/// </summary>
		internal int GetState(string title)
		{
			return pageStates[title];
		}

		internal void SetState(string title, int position)
		{
			pageStates[title] = position;
		}

		internal bool StatefullExists(string key)
		{
			return items.ContainsKey(key);
		}

		internal bool ViewControllerExists(UIViewController controller, string key)
		{
			StateFullItem item;
			return items.TryGetValue(key, out item) && item.Values != null && item.Values.ContainsValue(controller);
		}

		/// <summary>
		/// Saves the state under the key; when state existed already, restore gets the value saved
		/// before (the saved item itself, or its first value of type T) and what it returns is kept.
		/// </summary>
		internal T ApplicationState<T>(bool exists, string key, Func<T, Dictionary<string, object>, T> restore, Dictionary<string, object> state) where T : class
		{
			StateFullItem saved;
			T result = null;
			if (exists && items.TryGetValue(key, out saved))
			{
				var value = saved as T ?? saved.Values.Values.OfType<T>().FirstOrDefault();
				result = restore(value, saved.Values);
			}
			Save(key, state);
			return result;
		}

		/// <summary>
		/// As ApplicationState, for the state of a screen.
		/// </summary>
		internal UIViewController ApplicationState(bool exists, UIViewController controller, string key, Func<UIViewController, Dictionary<string, object>, UIViewController> restore, Dictionary<string, object> state)
		{
			var result = exists ? restore(controller, state) : null;
			Save(key, state);
			return result;
		}

		/// <summary>
		/// As ApplicationState for a screen, once its resources are loaded.
		/// </summary>
		internal UIViewController RecouseApplicationState(bool exists, UIViewController controller, string key, Func<UIViewController, Dictionary<string, object>, UIViewController> restore, Dictionary<string, object> state)
		{
			RecourceLoaded = true;
			return ApplicationState(exists, controller, key, restore, state);
		}

		void Save(string key, Dictionary<string, object> state)
		{
			items[key] = new StateFullItem { Key = key, Values = state };
			foreach (var value in state.Values)
				if (!widgetsInState.Contains(value))
					widgetsInState.Add(value);
		}
	}
}
