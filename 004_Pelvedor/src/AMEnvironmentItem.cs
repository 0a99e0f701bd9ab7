namespace Pelvedor
{
	/// <summary>
	/// A backend environment the app can be switched to (see MitaDexManager.SwitchEnvironment): its
	/// addresses, and whether it is the one in use. A null address keeps the one in use.
	/// </summary>
	internal class AMEnvironmentItem
	{
		public AMEnvironment Environment { get; set; }

		public string Name { get; set; }

		public string BaseUrl { get; set; }

		public string ServiceUrl { get; set; }

		public bool IsCurrent { get; set; }
	}
}
