using Pelvedor.DataModel;

namespace Pelvedor
{
	/// <summary>
	/// One submitted answer: either an open text answer or a chosen option, optionally ranked by
	/// order.
	/// </summary>
	class VTAnswer : AMObject
	{
		VTQuestion _question;
		VTAnswerOption _answerOption;	
		int _order;
		string _openAnswer;

		/// <summary>
		/// Setters only; values are read through the fields inside the class.
		/// </summary>
		internal VTQuestion Question
		{
			set { _question = value; }
		}
		
		internal VTAnswerOption AnswerOption
		{
			set { _answerOption = value; }
		}
		
		internal int Order
		{
			get { return _order; }
			set { _order = value; }
		}	
		
		internal string OpenAnswer
		{
			set { _openAnswer = value; }
		}
		
		public VTAnswer ()
		{
		}

		/// <summary>
		/// Open-text answer; the option stays null and the order stays 0.
		/// </summary>
		public VTAnswer(VTQuestion question, string openAnswer)
		{
			_question = question;
			_openAnswer = openAnswer;
		}

		public VTAnswer(VTQuestion question, VTAnswerOption answerOption)
		{
			_question = question;
			_answerOption = answerOption;
		}
		
		/// <summary>
		/// The parameter named Order assigns the order field, not the property.
		/// </summary>
		public VTAnswer(VTQuestion question, VTAnswerOption answerOption, int Order)
		{
			_question = question;
			_answerOption = answerOption;
			_order = Order;
		}
	
		/// <summary>
		/// What was answered: the open answer, else the chosen option's key (its question's id and
		/// its answer).
		/// </summary>
		internal object Content
		{
			get { return _openAnswer ?? (_answerOption != null ? _answerOption.Key : null); }
		}

		static VTAnswerWriter writer;

		/// <summary>
		/// The store of the answers gathered and not yet submitted.
		/// </summary>
		internal static VTAnswerWriter GetWriter()
		{
			return writer ?? (writer = new VTAnswerWriter());
		}
	}
}
