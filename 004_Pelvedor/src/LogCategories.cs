namespace Pelvedor
{
	/// <summary>
	/// What part of the app a logged message is about.
	/// </summary>
	enum LogCategories
	{
		General,
		IO,
	}
}
