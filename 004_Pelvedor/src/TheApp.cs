using System;
using System.Collections.Generic;
using Pelvedor.Services;

namespace Pelvedor
{
	/// <summary>
	/// The application in front; made again when another application comes in front or after
	/// ClearInstance.
	/// </summary>
	internal class TheApp
	{
		static readonly object syncRoot = new object ();
		static TheApp current;

		internal static TheApp Current {
			get {
				lock (syncRoot) {
					var info = ContextService.Context.GetApplicationOrNull ();
					if (current == null || current.Info != info)
						current = new TheApp (info);
					return current;
				}
			}
		}

		/// <summary>
		/// Drops the current application, so the next use reads it again.
		/// </summary>
		internal static void ClearInstance ()
		{
			lock (syncRoot) {
				current = null;
			}
		}

		TheApp (ApplicationInfo info)
		{
			Info = info;
		}

		/// <summary>
		/// The installed application; null when none is installed.
		/// </summary>
		internal ApplicationInfo Info { get; }

		/// <summary>
		/// The settings of the application that the runtime reads; none are on without an
		/// application.
		/// </summary>
		internal AppDetails Details ()
		{
			return new AppDetails (Info != null && Info.IsAnalyticsEnabled);
		}

		/// <summary>
		/// The text of the key in the language of the device.
		/// </summary>
		internal static string Strings (string key)
		{
			return Foundation.NSBundle.MainBundle.LocalizedString (key, null, null);
		}

		/// <summary>
		/// The outside services the application configures, from its settings named
		/// "Type.Key" (e.g. "UStream.DevKey"); none without an application.
		/// </summary>
		internal IEnumerable<ExtraController> ExtraControllers {
			get {
				var controllers = new Dictionary<string, ExtraController> ();
				if (Info == null || Info.Settings == null)
					return controllers.Values;
				foreach (var setting in Info.Settings) {
					var dot = setting.Key.IndexOf ('.');
					if (dot <= 0 || dot == setting.Key.Length - 1)
						continue;
					var type = setting.Key.Substring (0, dot);
					ExtraController controller;
					if (!controllers.TryGetValue (type, out controller))
						controllers [type] = controller = new ExtraController { Type = type };
					controller.Data.Add (new ExtraControllerValue { Key = setting.Key.Substring (dot + 1), Value = setting.Value });
				}
				return controllers.Values;
			}
		}

		/// <summary>
		/// The application's settings, read as typed values.
		/// </summary>
		internal ApplicationParameters Parameters {
			get { return new ApplicationParameters (Info != null ? Info.Settings : null); }
		}

		/// <summary>
		/// The text of the key in the language of the device.
		/// </summary>
		internal string Localize (string key)
		{
			return Strings (key);
		}
	}
}
