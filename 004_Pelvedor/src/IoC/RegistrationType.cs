namespace Pelvedor.IoC
{
	/// <summary>
	/// How a registered service is supplied.
	/// </summary>
	internal enum RegistrationType
	{
		/// <summary>
		/// One instance, made on first use and shared from then on.
		/// </summary>
		Single,

		/// <summary>
		/// A new instance on every call.
		/// </summary>
		PerCall,

		/// <summary>
		/// An instance made by the caller and registered as it is.
		/// </summary>
		Instance
	}
}
