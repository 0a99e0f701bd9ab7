using System.Collections.Generic;

namespace Pelvedor
{
	/// <summary>
	/// A control that shows one survey question of a question type with its answer options
	/// (see VTBaseControl).
	/// </summary>
	interface IVTQuestionTypeControl
	{
		VTQuestionType QuestionType { set; }

		VTQuestion Question { set; }

		List<VTAnswerOption> AnswerOptions { set; }

		void Next();

		List<VTAnswerOption> Options { get; set; }

		int OptionCount { set; }
	}
}
