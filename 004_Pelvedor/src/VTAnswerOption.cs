/*
 * Describes one answer option of a voting question, filled from the fields of a CMS list entry.
 * Its order becomes the value of its vote button, and its question id joined to its answer text
 * forms the key under which an answer to it is recorded.
 */
using System;
using Pelvedor.DataModel;

namespace Pelvedor
{
	class VTAnswerOption : AMObject
	{
		string _questionId;
		string _name;
		string _imageUrl;
		string _description;
		string _listenUrl;
		string _purchaseUrl;
		string _videoUrl;
		string _longDescription;	
		int _order;
		
		internal Guid QuestionId 
		{
			set { _questionId = value.ToString(); }
		}
		
		internal string Name 
		{
			set { _name = value; }
		}

		internal string ImageUrl 
		{ 
			set { _imageUrl = value; }
		}
		
		internal string Description 
		{ 
			set { _description = value; }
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
		
		internal string LongDescription 
		{ 
			set { _longDescription = value; }
		}		
		
		internal int Order 
		{ 
			set { _order = value; }
		}	
		
		public VTAnswerOption ()
		{
		}
		
		/// <summary>
		/// Only the fields the entry has are copied, and the order is never read from the entry, so
		/// it stays 0 until Order is set.
		/// </summary>
		public VTAnswerOption (CMSListContent content)
		{
			ProcessResult(content);
		}
		
		private void ProcessResult(CMSListContent content)
		{
			string name;
			string imageUrl;
			string description;
			string listenUrl;
			string purchaseUrl;
			string videoUrl;
			string longDescription;
			string rawId;
			
			// The id passes through Guid, so a text that is not a GUID throws a FormatException
			// here. A braced or unhyphenated id is kept in the plain hyphenated form that Key then
			// uses.
			if(content.GetField ("Question1", out rawId))
				this.QuestionId = new Guid (rawId);
			
			if(content.GetField ("Answer", out name))
				this.Name = name;
			
			if(content.GetField ("Image", out imageUrl))
				this.ImageUrl = imageUrl;

			if(content.GetField ("Description", out description))
				this.Description = description;
			
			if(content.GetField ("Listen", out listenUrl))
				this.ListenUrl = listenUrl;
			
			if(content.GetField ("Buy", out purchaseUrl))
				this.PurcahseUrl = purchaseUrl;

			if(content.GetField ("Video", out videoUrl))
				this.VideoUrl = videoUrl;
			
			if(content.GetField ("LongDescription", out longDescription))
				this.LongDescription = longDescription;		
			
		}

		/// <summary>
		/// The option's value on its vote button: its place in the question's options.
		/// </summary>
		internal string Value
		{
			// Order 3 gives "3"; an option whose order was never set votes "0".
			get { return _order.ToString(); }
		}

		/// <summary>
		/// Whether the user voted for the option.
		/// </summary>
		internal bool Selected { get; set; }

		/// <summary>
		/// The option's answer text and order.
		/// </summary>
		internal DataColumnAnswer Content
		{
			get { return new DataColumnAnswer() { Answer = _name, Order = _order }; }
		}

		/// <summary>
		/// The option's key among all options: its question's id and its answer.
		/// </summary>
		internal string Key
		{
			// With no question id set, the key begins with the separator: the answer "Yes" gives
			// "/Yes".
			get { return _questionId + "/" + _name; }
		}
	}
}
