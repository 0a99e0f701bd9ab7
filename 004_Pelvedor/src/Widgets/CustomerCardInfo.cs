using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using Pelvedor.Services;

namespace Pelvedor.Widgets
{
	/// <summary>
	/// A customer's card as the portal's CustomerCard call gives it: number, name, points, stamps,
	/// level and the codes of its coupons.
	/// </summary>
	internal class CustomerCardInfo
	{
		internal string CardId { get; private set; }
		internal string Name { get; private set; }
		internal string Email { get; private set; }
		internal int Points { get; private set; }
		internal int Stamps { get; private set; }
		internal string Level { get; private set; }
		internal List<string> Coupons { get; private set; } = new List<string>();

		/// <summary>
		/// The card of the code ("CRD-1001", or its number alone), or of the holder's e-mail address;
		/// null when the portal has none or cannot be reached.
		/// </summary>
		internal static CustomerCardInfo Load(string code)
		{
			if (string.IsNullOrEmpty(code))
				return null;
			var byEmail = code.Contains("@");
			if (!byEmail && !code.StartsWith("CRD-", StringComparison.Ordinal))
				code = "CRD-" + code;
			var call = new ExternalWebCall(LaunchHelper.PortalUrl + "CustomerCard?" + (byEmail ? "email=" : "code=") + Uri.EscapeDataString(code), Pelvedor.Environment.DataProviderMethod.GET);
			var result = IoC.ServiceLocator.Get<IWebWorkerService>().Execute(call);
			if (result.StatusCode != 200 || string.IsNullOrEmpty(result.Result))
				return null;
			var data = new DataSet();
			data.ReadXml(new StringReader(result.Result));
			var card = data.Tables["Cards"]?.Rows.Cast<DataRow>().FirstOrDefault();
			if (card == null)
				return null;
			int points, stamps;
			int.TryParse(card["Points"].ToString(), out points);
			int.TryParse(card["Stamps"].ToString(), out stamps);
			return new CustomerCardInfo {
				CardId = card["CardId"].ToString(),
				Name = card["Name"].ToString(),
				Email = card["Email"].ToString(),
				Points = points,
				Stamps = stamps,
				Level = card["Level"].ToString(),
				Coupons = data.Tables["Coupons"] == null ? new List<string>() : data.Tables["Coupons"].Rows.Cast<DataRow>().Select(r => r["Code"].ToString()).ToList(),
			};
		}
	}
}
