using System;

namespace Pelvedor.Shop.Services
{
	/// <summary>
	/// A content filter that picks the one customer.
	/// </summary>
	internal class ApplicationUserFilter
	{
		internal ApplicationUserFilter(Guid applicationUserId)
		{
			ApplicationUserId = applicationUserId;
		}

		internal Guid ApplicationUserId { get; private set; }
	}
}
