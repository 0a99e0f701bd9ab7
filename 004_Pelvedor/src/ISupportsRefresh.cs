namespace Pelvedor
{
	/// <summary>
	/// A widget whose data can be loaded again on request.
	/// </summary>
	internal interface ISupportsRefresh
	{
		void RefreshData ();
	}
}
