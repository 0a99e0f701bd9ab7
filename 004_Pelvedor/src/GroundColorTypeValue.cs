namespace Pelvedor
{
	/// <summary>
	/// One background value of a screen: the name of the background view it uses.
	/// </summary>
	internal class GroundColorTypeValue
	{
		public string Value { get; set; }
	}
}
