namespace Pelvedor
{
	/// <summary>
	/// Whether an alignment centres its content, both ways or one.
	/// </summary>
	static class DWAlignmentExtensions
	{
		internal static bool IsCentered(this DWAlignment alignment)
		{
			return alignment.HasCenteredHorizontalAlignment() && alignment.HasCenteredVerticalAlignment();
		}

		internal static bool HasCenteredHorizontalAlignment(this DWAlignment alignment)
		{
			return (alignment & DWAlignment.HorizontalCenter) != 0;
		}

		internal static bool HasCenteredVerticalAlignment(this DWAlignment alignment)
		{
			return (alignment & DWAlignment.VerticalCenter) != 0;
		}
	}
}
