using System;

namespace Pelvedor.Widgets
{
	/// <summary>
	/// A web service a widget defines for the application it belongs to: a name and the endpoint
	/// the calls go to, whose @-placeholders are filled from the item's values.
	/// </summary>
	internal class WebService
	{
		internal WebService(string applicationId, string name)
		{
			if (string.IsNullOrEmpty(name))
				throw new ArgumentNullException(nameof(name));
			ApplicationId = applicationId;
			Name = name;
		}

		/// <summary>
		/// The application the service belongs to.
		/// </summary>
		internal string ApplicationId { get; private set; }

		internal string Name { get; private set; }

		/// <summary>
		/// The address of the call; "@Name" marks a placeholder for the value of that name.
		/// </summary>
		internal string WebEndpoint { get; set; }
	}
}
