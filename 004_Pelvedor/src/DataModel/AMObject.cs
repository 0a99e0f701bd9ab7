using System;
using Newtonsoft.Json;

namespace Pelvedor.DataModel
{
	/// <summary>
	/// Base class for data model objects.
	/// </summary>
	[Serializable]
	public class AMObject {
		/// <summary>
		/// Sets the id of the object.
		/// </summary>
		/// <value>
		/// The id.
		/// </value>
		public virtual Guid Id
		{
			// Virtual, so derived model objects can override how the id is set.
			set
			{
			}
		}


		public string IdDbg
		{
			get;
		}

	}
}
