using System;

namespace Pelvedor.Services
{
	/// <summary>
	/// The services one piece of a widget's work uses, for the screen it works for; disposing it
	/// ends that work.
	/// </summary>
	internal class ServicesContext : IDisposable
	{
		/// <summary>
		/// A new web connection for the work.
		/// </summary>
		internal HttpService HttpService
		{
			get { return new HttpService(); }
		}

		public void Dispose()
		{
		}
	}
}
