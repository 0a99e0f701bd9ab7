namespace Pelvedor.New
{
	/// <summary>
	/// A setting a widget keeps for the widgets it opens later (SaveController).
	/// </summary>
	class Preset
	{
		/// <summary>
		/// The preset that stands for none.
		/// </summary>
		internal static readonly Preset DummyPreset = new Preset();
	}
}
