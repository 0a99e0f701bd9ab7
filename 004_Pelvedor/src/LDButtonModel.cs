namespace Pelvedor
{
	/// <summary>
	/// A button of a layout, known by the id of its control.
	/// </summary>
	class LDButtonModel : LayoutDefinition
	{
		public LDButtonModel(LayoutDefinitionSettings settings) : base(settings)
		{
		}

		internal int ControlId { get; set; }
	}
}
