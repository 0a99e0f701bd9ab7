namespace Pelvedor
{
	/// <summary>
	/// An outside tracker that ExternalAnalytics passes the screens the user moves through.
	/// </summary>
	interface IAnalytics
	{
		void EnterWidget(string path);

		void LeaveWidget();
	}
}
