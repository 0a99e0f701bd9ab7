namespace Pelvedor
{
	/// <summary>
	/// A view shown in an option popup; told before it is shown and before it is closed.
	/// </summary>
	internal interface IOptionPopupableView
	{
		void BeforeShow();

		void BeforeClose();
	}
}
