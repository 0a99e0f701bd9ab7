using System;
using System.Collections.Generic;
using System.Linq;
using Pelvedor.DataModel;

namespace Pelvedor
{
	/// <summary>
	/// The voting widgets' shared data: the surveys of a PIN with their questions, question types
	/// and answer options (the backend's "Voting" call, as the connector "Voting" reads it), and the
	/// results of the votes.
	/// </summary>
	class VTData
	{
		internal VTResultData ResultData { get; } = new VTResultData();

		/// <summary>
		/// The surveys of the PIN that are visible now. Their questions, question types and answer
		/// options become the children of their parents (AMaster.GetChildren), and the votes of the
		/// options the results (ResultData). A failed call throws.
		/// </summary>
		internal List<VTSurvey> GetOpenSurveys(string pin)
		{
			var source = new WebcallDataSource(() => "Voting?PIN=" + Uri.EscapeDataString(pin ?? ""), "Voting", "Voting_" + (pin ?? "") + ".xml", true);
			Exception failure = null;
			source.UpdateFailed += (sender, e) => failure = (e as UnhandledExceptionEventArgs)?.ExceptionObject as Exception ?? new Exception("The surveys could not be loaded");
			source.Update(true);
			if (failure != null)
				throw failure;

			var rows = source.Result as IEnumerable<CMSListContent> ?? Enumerable.Empty<CMSListContent>();
			var surveys = new List<VTSurvey>();
			var children = new Dictionary<int, List<AMObject>>();
			ResultData.Clear();
			foreach (var row in rows)
			{
				AMObject item;
				switch (Field(row, "Type"))
				{
				case "Survey":
					var survey = new VTSurvey(row);
					surveys.Add(survey);
					item = survey;
					break;
				case "Question":
					item = new VTQuestion(row);
					break;
				case "QuestionType":
					item = new VTQuestionType(row);
					break;
				case "AnswerOption":
					item = new VTAnswerOption(row);
					ResultData.SetCount(item as VTAnswerOption, Field(row, "Votes"));
					break;
				default:
					continue;
				}
				item.SetCMSListContent(row);
				int localId, parent;
				int.TryParse(Field(row, "LocalId"), out localId);
				item.LocalId = localId;
				if (int.TryParse(Field(row, "Parent"), out parent))
				{
					List<AMObject> list;
					if (!children.TryGetValue(parent, out list))
						children[parent] = list = new List<AMObject>();
					list.Add(item);
				}
			}
			foreach (var pair in children)
				AMaster.Instance.SetChildren(pair.Key, pair.Value);

			var now = DateTimeOffset.UtcNow;
			return surveys.Where(survey => survey.VisibleFrom <= now && now <= survey.VisibleTill).ToList();
		}

		static string Field(CMSListContent row, string name)
		{
			string value;
			return row.GetField(name, out value) ? value : null;
		}
	}
}
