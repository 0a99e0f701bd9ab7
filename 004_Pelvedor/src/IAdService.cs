namespace Pelvedor
{
	/// <summary>
	/// The ads of the app as lists and screens ask for them: how often an ad row comes (Rotation),
	/// where the first one goes (InitialOffset) and the ad slot named.
	/// </summary>
	interface IAdService
	{
		int Rotation { get; }

		int InitialOffset { get; }

		string Slot { get; }
	}
}
