namespace Pelvedor
{
	/// <summary>
	/// How a zoom option sizes its content: not at all, by a zoom factor, or by a number of columns.
	/// </summary>
	enum ZoomMode
	{
		None,
		Factor,
		Columns,
	}
}
