using System;

namespace Pelvedor
{
	/// <summary>
	/// The support for templates stored as BSON; one instance a run, made on first use.
	/// </summary>
	internal class BsonTemplateSupport
	{
		static readonly object syncRoot = new object ();
		static BsonTemplateSupport instance;

		internal static BsonTemplateSupport Instance {
			get {
				lock (syncRoot) {
					if (instance == null)
						instance = new BsonTemplateSupport ();
					return instance;
				}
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
