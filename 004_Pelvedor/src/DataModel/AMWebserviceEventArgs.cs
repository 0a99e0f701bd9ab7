/*
 * Defines the event arguments for web service calls. Success carries the returned DataSet. The
 * next-page variant adds whether more pages follow, plus the raw bytes and any text message.
 * Failure carries the exception, and progress carries a percentage with an optional message.
 */
using System;
using System.Data;
using Foundation;

namespace Pelvedor.DataModel
{
	/// <summary>
	/// Preserve with AllMembers keeps every member of the class when the Xamarin linker trims the
	/// app.
	/// </summary>
	[Preserve(AllMembers = true)]
	internal class AMWebserviceOnSuccessEventArgs : EventArgs
	{
		/// <summary>
		/// The received data; AMWebserviceResult wraps it on each read of Result.
		/// </summary>
		internal DataSet ResultData { get; private set; } 

		/// <summary>
		/// The service's answer.
		/// </summary>
		internal AMWebserviceResult Result { get { return new AMWebserviceResult(ResultData); } }

		internal AMWebserviceOnSuccessEventArgs(DataSet resultData)
		{
			this.ResultData = resultData;
		}
	}

	[Preserve(AllMembers = true)]
	internal class AMWebserviceNextPageOnSuccessEventArgs : AMWebserviceOnSuccessEventArgs
	{
		/// <summary>
		/// Whether the service reported another page after this one.
		/// </summary>
		internal bool HasMoreData { get; private set; } 

		internal AMWebserviceNextPageOnSuccessEventArgs(DataSet resultData, bool hasMoreData)
			: base(resultData)
		{
			this.HasMoreData = hasMoreData;
		}

		/// <summary>
		/// The page as it was received; Message is the text the service answered in place of data
		/// (null when it sent data).
		/// </summary>
		internal AMWebserviceNextPageOnSuccessEventArgs(DataSet resultData, bool hasMoreData, byte[] bytes, string message)
			: this(resultData, hasMoreData)
		{
			this.Bytes = bytes;
			this.Message = message;
		}

		/// <summary>
		/// Bytes and Message stay null unless the four-argument constructor is used.
		/// </summary>
		internal byte[] Bytes { get; private set; }

		internal string Message { get; private set; }
	}

	[Preserve(AllMembers = true)]
	internal class AMWebserviceOnFailedEventArgs : EventArgs
	{
		internal Exception Exception { get; private set; } 

		internal AMWebserviceOnFailedEventArgs(Exception exception)
		{
			this.Exception = exception;
		}
	}

	internal sealed class AMWebserviceProgressEventArgs : EventArgs
	{
		internal int Percentage { get; private set; }
		/// <summary>
		/// Message stays null when the one-argument constructor is used.
		/// </summary>
		internal string Message { get; private set; }

		public AMWebserviceProgressEventArgs(int percentage)
		{
			Percentage = percentage;
		}

		public AMWebserviceProgressEventArgs(int percentage, string message)
		{
			Percentage = percentage;
			Message = message;
		}
	}
}
