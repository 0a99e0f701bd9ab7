namespace Pelvedor
{
	/// <summary>
	/// One step of a screen trail: the controller shown there.
	/// </summary>
	internal class Crumb
	{
		internal WidgetBase Controller { get; set; }
	}
}
