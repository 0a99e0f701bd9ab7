namespace Pelvedor
{
	/// <summary>
	/// What the screens of the app share while it runs: the settings the user changes.
	/// </summary>
	class SharedEnvironment
	{
		public SharedPropertyBag SharedPropertyBag { get; } = new SharedPropertyBag();

		/// <summary>
		/// The user the app runs for.
		/// </summary>
		internal DataModel.ApplicationUser CurrentUser { get; set; }
	}
}
