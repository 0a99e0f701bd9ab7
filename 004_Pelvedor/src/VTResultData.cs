using System.Linq;

namespace Pelvedor
{
	/// <summary>
	/// The votes cast, counted per answer option.
	/// </summary>
	class VTResultData
	{
		/// <summary>
		/// The number of votes stored for the option, as text.
		/// </summary>
		internal string GetAnswerOptionCount(VTAnswerOption option)
		{
			var id = option.Id.ToString();
			return VTAnswer.GetWriter().ReadAll().Count(answer => id.Equals(answer.Content)).ToString();
		}
	}
}
