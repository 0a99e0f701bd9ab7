using System;
using System.Collections;
using System.Reflection;
using UIKit;

namespace Pelvedor
{
	/// <summary>
	/// The running app as its screens see it: its root view, messages and saved state.
	/// </summary>
	internal class ApplicationMain
	{
		/// <summary>
		/// Whether the router keeps track of the items opened.
		/// </summary>
		internal static bool RouterEnabled { get; set; }

		readonly AppTypeProvider typeProvider = new AppTypeProvider();
		readonly Messages messages = new Messages();

		internal AppTypeProvider TypeProvider { get { return typeProvider; } }

		internal object Messages { get { return messages; } }

		internal AppStateManager StateManager { get { return typeProvider.XStateManager; } }

		/// <summary>
		/// The screen the restored state is mounted on.
		/// </summary>
		internal UIViewController MountVC { get; set; }

		internal UIView XRootView { get { return UI.Instance.XRootView; } }

		static readonly MethodInfo memberwiseClone = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);

		/// <summary>
		/// A copy of the object whose own fields can change without touching the original; lists it
		/// holds are copied as well. Null gives null.
		/// </summary>
		internal object XDeepCopy(object value)
		{
			if (value == null)
				return null;
			var copy = memberwiseClone.Invoke(value, null);
			for (var type = value.GetType(); type != null; type = type.BaseType)
			{
				foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (field.IsInitOnly)
						continue;
					var list = field.GetValue(value) as IList;
					if (list != null && !list.IsFixedSize && field.FieldType.IsAssignableFrom(list.GetType()))
					{
						var listCopy = (IList)Activator.CreateInstance(list.GetType());
						foreach (var entry in list)
							listCopy.Add(entry);
						field.SetValue(copy, listCopy);
					}
				}
			}
			return copy;
		}

		static readonly ApplicationMain instance = new ApplicationMain();

		internal static ApplicationMain Instance { get { return instance; } }

		/// <summary>
		/// The user interface the screens are made and shown in.
		/// </summary>
		internal UI MainUserInterface { get { return UI.Instance; } }

		/// <summary>
		/// The service the screens read the app's content and items through.
		/// </summary>
		internal Services.CMSDataService Engine { get { return WidgetBase.Engine; } }

		/// <summary>
		/// The texts the widgets show, in the app's language.
		/// </summary>
		internal StandardLinkingTexts StandardLinkingTexts { get; } = new StandardLinkingTexts();
}
}
