using System;
using Pelvedor.Services;

namespace Pelvedor.Shop.Services
{
	/// <summary>
	/// The shop calls at the portal (LaunchHelper.PortalUrl).
	/// </summary>
	internal class ShopApi : IShopApi
	{
		public ShopApiResult ExportRegisteredUsers(string userToken)
		{
			var call = new ExternalWebCall(LaunchHelper.PortalUrl + "ExportRegisteredUsers?token=" + Uri.EscapeDataString(userToken ?? string.Empty), Pelvedor.Environment.DataProviderMethod.GET);
			var result = IoC.ServiceLocator.Get<IWebWorkerService>().Execute(call);
			return new ShopApiResult {
				Success = result.StatusCode == 200,
				Result = result.Result,
				StatusError = "Export " + result.StatusCode,
				StatusMessage = result.Error != null ? result.Error.Message : result.Result,
			};
		}
	}
}
