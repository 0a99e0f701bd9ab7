using System;
using System.Data;
using Foundation;

namespace Pelvedor.DataModel
{
	[Preserve(AllMembers = true)]
	internal class AMWebserviceOnSuccessEventArgs : EventArgs
	{
		/// <summary>
		/// DataSet is the System.Data type holding the service result.
		/// </summary>
		internal DataSet ResultData { get; private set; } 

		internal AMWebserviceOnSuccessEventArgs(DataSet resultData)
		{
			this.ResultData = resultData;
		}
	}

	[Preserve(AllMembers = true)]
	internal class AMWebserviceNextPageOnSuccessEventArgs : AMWebserviceOnSuccessEventArgs
	{
		/// <summary>
		/// Reports whether the service has another page after this one.
		/// </summary>
		internal bool HasMoreData { get; private set; } 

		internal AMWebserviceNextPageOnSuccessEventArgs(DataSet resultData, bool hasMoreData)
			: base(resultData)
		{
			this.HasMoreData = hasMoreData;
		}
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
		internal string Message { get; private set; }

		/// <summary>
		/// Message stays null with this overload.
		/// </summary>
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
