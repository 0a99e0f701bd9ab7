namespace Pelvedor.New
{
	/// <summary>
	/// Whether the widgets opened later hide their filters.
	/// </summary>
	class HideFilterSettings : Preset
	{
		internal HideFilterSettings(bool hideFilters)
		{
			HideFilters = hideFilters;
		}

		internal bool HideFilters { get; private set; }
	}
}
