using System.Collections.Generic;

namespace Pelvedor.DataModel
{
	/// <summary>
	/// An employee user, with the limits of the employee's settings.
	/// </summary>
	class ApplicationEmployeeUser : ApplicationUser
	{
		internal EmployeeSettings UserSettings { get; set; }

		/// <summary>
		/// The most points an employee may handle in one operation of each campaign type.
		/// </summary>
		internal class EmployeeSettings
		{
			internal Dictionary<CMSListContent.CMSCampaignType, int> CampaignOperations { get; } = new Dictionary<CMSListContent.CMSCampaignType, int>();
		}
	}
}
