namespace Pelvedor
{
	/// <summary>
	/// The timelines of several accounts, merged, page by page.
	/// </summary>
	internal class TwitterDataUserStepsManager : TwitterDataUseUsersAsFilterManager
	{
		internal TwitterDataUserStepsManager (string [] users, int resultsPerPage = 25) : base (users, new string [0], resultsPerPage)
		{
		}
	}
}
