namespace Pelvedor.Services
{
	/// <summary>
	/// Makes the app's texts by id, in the app's language.
	/// </summary>
	internal class RuleComponent
	{
		readonly ContextService context;

		internal RuleComponent(ContextService context)
		{
			this.context = context;
		}

		internal string Create(string id)
		{
			return context.CreateTextRule(id);
		}
	}
}
