using System;
using System.Collections.Generic;

namespace Pelvedor
{
	class DisplayTypePair{
		public string displayName;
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
		}

		/// <summary>
		/// Registration methods take no action, so Views and DataConnectors stay empty.
		/// </summary>
		internal static void RegisterView(Type type, string name,int weergave,string viewname)
		{						
		}

		internal static void RegisterDataconnector(Type type, string name,int weergave,string dataname)
		{		
		}

		internal static void DoWidgetSanityCheck(DesignerManager dm)
		{			
		}
	}
}
