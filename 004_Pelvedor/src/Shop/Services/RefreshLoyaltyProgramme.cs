using System;
using System.Threading.Tasks;
using Pelvedor.Services;

namespace Pelvedor.Shop.Services
{
	/// <summary>
	/// A customer's programme is read with the card (UpdateRegisteredUser); the screens showing the
	/// user are told to show it again.
	/// </summary>
	internal class RefreshLoyaltyProgramme : IRefreshLoyaltyProgramme
	{
		public Task UpdateLoyaltyProgramme(Guid applicationUserId, string programmeId)
		{
			return Task.Run(() => IoC.ServiceLocator.Get<IApplicationService>().RaiseApplicationUserDidUpdate());
		}
	}
}
