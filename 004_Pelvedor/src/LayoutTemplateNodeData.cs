using System;
using System.Collections.Generic;

namespace Pelvedor
{
	/// <summary>
	/// The layout template nodes registered during a run, by name; one instance a run, made on
	/// first use.
	/// </summary>
	internal class LayoutTemplateNodeData
	{
		static readonly object syncRoot = new object ();
		static LayoutTemplateNodeData instance;

		internal static LayoutTemplateNodeData Instance {
			get {
				lock (syncRoot) {
					if (instance == null)
						instance = new LayoutTemplateNodeData ();
					return instance;
				}
			}
		}

		internal readonly Dictionary<string, LayoutTemplate> RegisteredNodes = new Dictionary<string, LayoutTemplate> ();

		/// <summary>
		/// Forgets every registered node.
		/// </summary>
		internal static void ClearAllRegsisteredNodes ()
		{
			lock (syncRoot) {
				if (instance != null)
					instance.RegisteredNodes.Clear ();
			}
		}

		/// <summary>
		/// Drops the instance, so the next use makes a fresh one.
		/// </summary>
		internal static void ClearInstance ()
		{
			lock (syncRoot) {
				instance = null;
			}
		}
	}
}
