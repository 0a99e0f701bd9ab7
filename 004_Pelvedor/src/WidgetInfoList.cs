using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Pelvedor
{
	class DisplayTypePair{
		public string displayName;
		public int displayId;
		public Type type;
	}

	static class Widget
	{

		static Dictionary<string, List<DisplayTypePair>> views;
		static Dictionary<string, List<DisplayTypePair>> dataconnectors;

		/// <summary>
		/// Both names hold "ui_appinfo", so the exclude list holds one distinct value twice.
		/// </summary>
		internal static string Application = "ui_appinfo";
		internal static string AppInfo = "ui_appinfo";

		static string[] WarningWidgetExcludeList = {
			Application,
			AppInfo
		};

		/// <summary>
		/// Makes the widget that shows a designer view.
		/// </summary>
		internal static event Func<UIKit.UIView, WidgetBase> CreateWidget;

		internal static WidgetBase CreateWidgetHandler(UIKit.UIView view)
		{
			var widget = new WidgetBase();
			widget.View = view;
			return widget;
		}

		internal static WidgetBase OnCreateWidget(UIKit.UIView view)
		{
			var create = CreateWidget;
			return create == null ? null : create(view);
		}

		internal static Dictionary<string, List<DisplayTypePair>> Views
		{
			// Created lazily on first access, so callers never get null.
			get { return views ?? (views = new Dictionary<string, List<DisplayTypePair>>()); }
		}

		internal static Dictionary<string, List<DisplayTypePair>> DataConnectors
		{
			get { return dataconnectors ?? (dataconnectors = new Dictionary<string, List<DisplayTypePair>>()); }
		}

		internal static void RegisterView(Type type, string name)
		{			
			RegisterView(type, name, 0, name);
		}

		/// <summary>
		/// Adds the controller type under the widget name, for the given display (weergave); a
		/// second registration of the same type and display is ignored.
		/// </summary>
		internal static void RegisterView(Type type, string name,int weergave,string viewname)
		{						
			Register(Views, type, name, weergave, viewname);
		}

		internal static void RegisterDataconnector(Type type, string name,int weergave,string dataname)
		{		
			Register(DataConnectors, type, name, weergave, dataname);
		}

		static void Register(Dictionary<string, List<DisplayTypePair>> list, Type type, string name, int weergave, string displayName)
		{
			if (type == null || string.IsNullOrEmpty(name))
				return;
			lock (list)
			{
				List<DisplayTypePair> pairs;
				if (!list.TryGetValue(name, out pairs))
					list[name] = pairs = new List<DisplayTypePair>();
				if (!pairs.Any(p => p.type == type && p.displayId == weergave))
					pairs.Add(new DisplayTypePair { displayName = displayName, displayId = weergave, type = type });
			}
		}

		static readonly HashSet<Assembly> registeredAssemblies = new HashSet<Assembly>();

		/// <summary>
		/// Registers every controller marked [Widget] and every data source marked [DataConnector]
		/// in the assembly, once per assembly. The attributes are read from their constructor
		/// arguments: name, display id and display name.
		/// </summary>
		internal static void RegisterAll(Assembly assembly)
		{
			lock (registeredAssemblies)
			{
				if (!registeredAssemblies.Add(assembly))
					return;
			}
			Type[] types;
			try
			{
				types = assembly.GetTypes();
			}
			catch (ReflectionTypeLoadException ex)
			{
				types = ex.Types.Where(t => t != null).ToArray();
			}
			foreach (var type in types)
			{
				foreach (var attribute in CustomAttributeData.GetCustomAttributes(type))
				{
					var kind = attribute.Constructor.DeclaringType;
					if (kind != typeof(WidgetAttribute) && kind != typeof(DataConnectorAttribute))
						continue;
					var arguments = attribute.ConstructorArguments;
					var name = (string)arguments[0].Value;
					var id = arguments.Count > 1 ? Convert.ToInt32(arguments[1].Value) : 0;
					var display = arguments.Count > 2 ? (string)arguments[2].Value : name;
					if (kind == typeof(WidgetAttribute))
						RegisterView(type, name, id, display);
					else
						RegisterDataconnector(type, name, id, display);
				}
			}
		}

		/// <summary>
		/// The controller type registered for the widget name and display: the one of that
		/// display id, else the widget's default (registered without one), else its first. Null
		/// for an unknown name.
		/// </summary>
		internal static Type GetViewType(string name, int weergave = 0)
		{
			return Find(Views, name, weergave);
		}

		internal static Type GetDataConnectorType(string name, int weergave = 0)
		{
			return Find(DataConnectors, name, weergave);
		}

		static Type Find(Dictionary<string, List<DisplayTypePair>> list, string name, int weergave)
		{
			RegisterAll(typeof(Widget).Assembly);
			if (string.IsNullOrEmpty(name))
				return null;
			lock (list)
			{
				List<DisplayTypePair> pairs;
				if (!list.TryGetValue(name, out pairs) || pairs.Count == 0)
					return null;
				var pair = pairs.FirstOrDefault(p => p.displayId == weergave) ?? pairs.FirstOrDefault(p => p.displayId == 0) ?? pairs[0];
				return pair.type;
			}
		}

		/// <summary>
		/// Warns about every widget the designer defines that has no registered controller, but
		/// for those in the exclude list.
		/// </summary>
		internal static void DoWidgetSanityCheck(DesignerManager dm)
		{			
			if (dm == null || dm.WidgetDefinitions == null)
				return;
			foreach (var name in dm.WidgetDefinitions.Keys)
				if (!WarningWidgetExcludeList.Contains(name) && GetViewType(name) == null && GetDataConnectorType(name) == null)
					Debug.Warning("Widget '{0}' has no registered controller", name);
		}

		/// <summary>
		/// The texts that widgets show, by key and section.
		/// </summary>
		internal static WidgetTranslator Instance { get; } = new WidgetTranslator();
	}
}
