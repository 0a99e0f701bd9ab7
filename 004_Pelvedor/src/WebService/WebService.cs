namespace Pelvedor.WebService
{
	/// <summary>
	/// The app's access to the web: its data provider fetches what an address holds.
	/// </summary>
	internal class WebService
	{
		static readonly WebService instance = new WebService();

		internal static WebService Instance
		{
			get { return instance; }
		}

		readonly WebDataProvider dataProvider = new WebDataProvider();

		internal WebDataProvider DataProvider
		{
			get { return dataProvider; }
		}
	}
}
