using System.Collections.Generic;

namespace Pelvedor
{
	/// <summary>
	/// The votes cast, counted per answer option, as the backend counts them.
	/// </summary>
	class VTResultData
	{
		readonly Dictionary<string, int> counts = new Dictionary<string, int>();

		/// <summary>
		/// The number of votes counted for the option, as text.
		/// </summary>
		internal string GetAnswerOptionCount(VTAnswerOption option)
		{
			int count;
			lock (counts)
				counts.TryGetValue(option.Key, out count);
			return count.ToString();
		}

		internal void Clear()
		{
			lock (counts)
				counts.Clear();
		}

		/// <summary>
		/// The option's number of votes (text; not a number counts as none).
		/// </summary>
		internal void SetCount(VTAnswerOption option, string votes)
		{
			int count;
			int.TryParse(votes, out count);
			lock (counts)
				counts[option.Key] = count;
		}
	}
}
