namespace Pelvedor
{
	/// <summary>
	/// The ids (view tags) of the views that panels find by id (GetById).
	/// </summary>
	internal static class Resource
	{
		internal static class UI
		{
			public const int InfoPanel_LabelTitle = 0x1001;
			public const int InfoPanel_LabelDetail = 0x1002;
		}
	}
}
