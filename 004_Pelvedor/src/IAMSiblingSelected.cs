namespace Pelvedor
{
	/// <summary>
	/// A screen that is told when the menu next to it switches to another of its siblings.
	/// </summary>
	interface IAMSiblingSelected
	{
		void OnSwitch();
	}
}
