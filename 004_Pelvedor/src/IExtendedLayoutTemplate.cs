namespace Pelvedor
{
	/// <summary>
	/// A layout that sits in a scroll view and sizes the scrollable area to its content.
	/// </summary>
	interface IExtendedLayoutTemplate
	{
		void UpdateScrollView();
	}
}
