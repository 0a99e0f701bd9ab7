using System;

namespace Pelvedor
{
	/// <summary>
	/// The environment the app's caches are of: the portal's address and the location (shop) the
	/// device serves; it reads as the address where one is asked for.
	/// </summary>
	internal class ApplicationEnvironment
	{
		internal string Url { get; set; }

		internal Guid LocationId { get; set; }

		public static implicit operator string(ApplicationEnvironment environment)
		{
			return environment == null ? null : environment.Url;
		}
	}
}
