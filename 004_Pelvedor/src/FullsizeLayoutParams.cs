namespace Pelvedor
{
	/// <summary>
	/// Layout parameters of a view that fills the room its layout gives it (shared by Weight).
	/// </summary>
	internal class FullsizeLayoutParams : DWLayoutParam
	{
		public FullsizeLayoutParams()
			: base(SizingType.MatchParent, SizingType.MatchParent)
		{
		}
	}
}
