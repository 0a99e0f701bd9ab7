using System;
using MessageUI;

namespace Pelvedor
{
	/// <summary>
	/// The log kept on the device: a mail of it to the app's makers, and its deletion.
	/// </summary>
	class LogDeviceMemory
	{
		/// <summary>
		/// A mail composer with the log entries of the level and up and the summary of the device;
		/// null when the device cannot send mail. done gets how the mail ended.
		/// </summary>
		internal MFMailComposeViewController GetMailMessage(Log.Level level, string summary, string recipient, string subject, Action<ErrorCode> done)
		{
			if (!MFMailComposeViewController.CanSendMail)
				return null;
			var composer = new MFMailComposeViewController();
			composer.SetSubject(subject ?? "Log " + level);
			var text = new System.Text.StringBuilder(summary).AppendLine();
			foreach (var entry in Log.CurrentLog ?? new System.Collections.Generic.List<Log.LogItem>())
				if (entry.Level >= level || level == Log.Level.Complaint)
					text.AppendLine(entry.Message);
			composer.SetMessageBody(text.ToString(), false);
			composer.Finished += (sender, e) => done(e.Error == null ? ErrorCode.NONE : ErrorCode.NONE + 1);
			return composer;
		}

		/// <summary>
		/// Deletes the log kept on the device.
		/// </summary>
		internal void DeleteAllLogs()
		{
			if (System.IO.Directory.Exists(Top.Folders.Data.Log))
				System.IO.Directory.Delete(Top.Folders.Data.Log, true);
			Log.CurrentLog?.Clear();
		}
	}
}
