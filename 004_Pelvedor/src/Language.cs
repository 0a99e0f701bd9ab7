namespace Pelvedor
{
	/// <summary>
	/// The language the app's texts are shown in.
	/// </summary>
	enum Language
	{
		NL,
		EN
	}
}
