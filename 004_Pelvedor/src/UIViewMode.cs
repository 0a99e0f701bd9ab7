namespace Pelvedor
{
	/// <summary>
	/// How an image scroll view shows its image: the whole image, or a detail around the last tap.
	/// </summary>
	enum UIViewMode
	{
		Normal,
		Detail,
	}
}
