namespace Pelvedor
{
	/// <summary>
	/// The header of a layout.
	/// </summary>
	class LDHeaderModel : LayoutDefinition
	{
		public LDHeaderModel(LayoutDefinitionSettings settings) : base(settings)
		{
		}
	}
}
