using System;

namespace Pelvedor.Services
{
	/// <summary>
	/// Keeps the data of the node instances of the running app.
	/// </summary>
	internal interface INodeInstanceDataService
	{
		/// <summary>
		/// Forgets the data of every node instance.
		/// </summary>
		void ClearInstance ();
	}
}
