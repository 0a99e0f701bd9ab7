namespace Pelvedor
{
	/// <summary>
	/// The decorative frame pieces (kaders) of a polaroid photo, by their index in its frame images.
	/// </summary>
	internal enum Kader
	{
		Frame1,
		Frame2,
		Frame3,
		Frame4,
		Frame5,
		Frame6,
		Frame7
	}
}
