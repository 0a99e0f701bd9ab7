using System;

namespace Pelvedor.Dataconnectors
{
	/// <summary>
	/// The embedded content of a Last.fm answer: a refresh hands its settings (the subject) to the
	/// feedback.
	/// </summary>
	class LastFMEmbDataSource
	{
		Action<bool, string> feedback;

		internal LastFMEmbDataSource(string subject)
		{
			dataSubject = subject;
		}

		internal string dataSubject;

		internal void SetFeedback(Action<bool, string> feedback)
		{
			this.feedback = feedback;
		}

		internal void Refresh(bool showErrors)
		{
			if (feedback != null)
				feedback(showErrors, dataSubject);
		}
	}
}
