/*
 * Holds one voting question read from a CMS list entry, together with the type and answer options
 * the caller assigns afterwards. Only the question text, the type and the options can be read
 * back; the other values are write-only.
 */
using System;
using System.Collections.Generic;
using Pelvedor.DataModel;

namespace Pelvedor
{
	class VTQuestion : AMObject
	{
		VTSurvey _survey;
		VTQuestionType _questionType;
		/// <summary>
		/// Null until AnswerOptions or Options assigns a list, since no constructor creates one.
		/// </summary>
		List<VTAnswerOption> _answerOptions;
		string _name;
		string _question;
		string _description;

		int _order;
		string _imageUrl;
		string _listenUrl;
		string _purchaseUrl;
		string _videoUrl;

		internal VTSurvey Survey
		{
			set { _survey = value; }
		}
		
		internal VTQuestionType QuestionType
		{
			set { _questionType = value; }
		}
		
		internal List<VTAnswerOption> AnswerOptions
		{
			set { _answerOptions = value; }
		}
		
		internal Guid QuestionTypeID
		{
			set {}
		}
		
		internal string Name
		{
			set { _name = value; }
		}
		
		internal string Question
		{
			get { return _question; }
			set { _question = value; }
		}
		
		internal string Description
		{
			set { _description = value; }
		}
		
		internal int Order
		{
			set { _order = value; }
		}
		
		internal string ImageUrl
		{
			set { _imageUrl = value; }
		}
		
		internal string ListenUrl
		{
			set { _listenUrl = value; }
		}
		
		internal string PurcahseUrl
		{
			set { _purchaseUrl = value; }
		}
		
		internal string VideoUrl
		{
			set { _videoUrl = value; }
		}

		public VTQuestion ()
		{
		}
		
		/// <summary>
		/// Both content constructors fill the same text fields. The type, options, order and survey
		/// are left for the caller to set.
		/// </summary>
		public VTQuestion (CMSListContent content)
		{
			ProcessContent(content, null);
		}
		
		public VTQuestion (CMSListContent content, VTSurvey survey)
		{
			ProcessContent(content, survey);		
		}
		
		/// <summary>
		/// Each field the entry lacks is stored as an empty string rather than left unset.
		/// </summary>
		private void ProcessContent (CMSListContent content, VTSurvey survey)
		{
			string name;
			string question;
			string description;
			string imageUrl;
			string listenUrl;
			string purchaseUrl;
			string videoUrl;
			
			if(content.GetField ("Name", out name))
				this.Name = name;
			else
				this.Name = "";
			
			if(content.GetField ("Question", out question))
				this.Question = question;
			else
				this.Question = "";
			
			if(content.GetField ("Image", out imageUrl))
				this.ImageUrl = imageUrl;
			else
				this.ImageUrl = "";
			
			if(content.GetField ("Description", out description))
				this.Description = description;		
			else
				this.Description = "";
			
			if(content.GetField ("Listen", out listenUrl))
				this.ListenUrl = listenUrl;
			else
				this.ListenUrl = "";
			
			if(content.GetField ("Buy", out purchaseUrl))
				this.PurcahseUrl = purchaseUrl;
			else
				this.PurcahseUrl = "";
			
			if(content.GetField ("Video", out videoUrl))
				this.VideoUrl = videoUrl;	
			else
				this.VideoUrl = "";
		}	
	
		/// <summary>
		/// The question's type; the same value as QuestionType sets.
		/// </summary>
		internal VTQuestionType VTQuestionType
		{
			get { return _questionType; }
			set { _questionType = value; }
		}

		/// <summary>
		/// The question's answer options; the same list as AnswerOptions sets.
		/// </summary>
		internal List<VTAnswerOption> Options
		{
			// The list itself is handed out, so options added or removed through it change the
			// question's own options.
			get { return _answerOptions; }
			set { _answerOptions = value; }
		}
	}
}
