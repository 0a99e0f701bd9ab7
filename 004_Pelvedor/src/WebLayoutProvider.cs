namespace Pelvedor
{
	/// <summary>
	/// Lays a prompt view out as web text (the row's HTML body).
	/// </summary>
	class WebLayoutProvider
	{
	}
}
