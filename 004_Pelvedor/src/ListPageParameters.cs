namespace Pelvedor
{
	/// <summary>
	/// Which page of a content list is loaded, and how many items a page holds.
	/// </summary>
	internal class ListPageParameters
	{
		internal int Number { get; private set; } = 1;

		internal int Size { get; private set; } = 20;

		internal static ListPageParameters PageSize (int size)
		{
			return new ListPageParameters { Size = size };
		}

		internal static ListPageParameters PageNumber (int number)
		{
			return new ListPageParameters { Number = number };
		}
	}
}
