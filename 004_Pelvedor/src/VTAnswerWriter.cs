using System.Collections.Generic;

namespace Pelvedor
{
	/// <summary>
	/// The store of the survey answers gathered and not yet submitted (see VTAnswer.GetWriter).
	/// </summary>
	class VTAnswerWriter
	{
		readonly List<VTAnswer> answers = new List<VTAnswer>();

		internal IEnumerable<VTAnswer> ReadAll()
		{
			lock (answers)
				return answers.ToArray();
		}

		internal void DeleteAll()
		{
			lock (answers)
				answers.Clear();
		}

		internal void Write(VTAnswer answer)
		{
			lock (answers)
				answers.Add(answer);
		}
	}
}
