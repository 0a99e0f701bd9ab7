namespace Pelvedor
{
	/// <summary>
	/// How an action button is shown: its icon only, or its name with the icon.
	/// </summary>
	internal enum ActionPriority
	{
		OnlyIcon,
		NameAndIcon
	}
}
