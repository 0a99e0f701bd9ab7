using System;
using System.Threading.Tasks;

namespace Pelvedor.Shop.Services
{
	/// <summary>
	/// Reads a customer's loyalty programme (points and stamps) again.
	/// </summary>
	internal interface IRefreshLoyaltyProgramme
	{
		Task UpdateLoyaltyProgramme(Guid applicationUserId, string programmeId);
	}
}
