namespace Pelvedor.New
{
	/// <summary>
	/// A preset that is on or off.
	/// </summary>
	class StandardPreset : Preset
	{
		internal StandardPreset(bool value)
		{
			Value = value;
		}

		internal bool Value { get; private set; }
	}
}
