using System.Data;

namespace Pelvedor.UIComponents
{
	/// <summary>
	/// Gives the content it received: the tables of a web service's answer.
	/// </summary>
	internal interface IContentHarvester
	{
		DataSet Data { get; }
	}
}
