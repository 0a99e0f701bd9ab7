namespace Pelvedor
{
	/// <summary>
	/// Fixed numbers the views are told apart by, e.g. the tag of the bar a picker shows above the
	/// keyboard.
	/// </summary>
	internal enum HardcodedValues
	{
		ButtonKeyboardViewTag = 9001,
	}
}
