using Foundation;

namespace Pelvedor
{
	/// <summary>
	/// Settings kept on the device by name (the user defaults), from one run to the next.
	/// </summary>
	internal class DWSettings
	{
		/// <summary>
		/// Keeps the value under the name; null forgets it.
		/// </summary>
		internal void Save(string name, string value)
		{
			if (value == null)
				NSUserDefaults.StandardUserDefaults.RemoveObject(name);
			else
				NSUserDefaults.StandardUserDefaults.SetString(value, name);
		}

		/// <summary>
		/// The value kept under the name, or null.
		/// </summary>
		internal string Load(string name)
		{
			return NSUserDefaults.StandardUserDefaults.StringForKey(name);
		}
	}
}
