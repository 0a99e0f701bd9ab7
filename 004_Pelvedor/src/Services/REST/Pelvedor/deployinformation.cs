namespace Pelvedor.Services.REST.Pelvedor
{
	/// <summary>
	/// The columns of the deployment table (AMDeploymentInfo.TableName) of an update package.
	/// </summary>
	internal static class deployinformation
	{
		internal const string appsServerHashValue = "HashValue";

		internal const string appsServerStatusStamp = "StructureModified";

		internal const string appsServerPushNotificationTimestamp = "ContentModified";

		internal const string appsAppTags = "Tags";

		internal const string appsAppPriority = "Priority";

		/// <summary>
		/// Columns whose name holds one of these carry comma-separated tags of the application.
		/// </summary>
		internal const string aaNTAGS = "NTAGS";

		internal const string aaMTAGS = "MTAGS";
	}
}
