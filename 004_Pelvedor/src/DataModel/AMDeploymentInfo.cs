/*
 * Carries the deployment information of an application: the server's version, drawing number and
 * hash beside the installed ones, URLs, and flags for logs, analytics and push messages. The
 * data-set constructor reads one row of the deployment table and maps its columns by name into the
 * fields that the URL, version and flag properties read back. An object made with the
 * parameterless constructor gets its values through the setters instead.
 */
using System;
using System.Collections.Generic;

namespace Pelvedor.DataModel
{
	/// <summary>
	/// Preserve keeps every member through the Xamarin linker, so members reached only by
	/// reflection or serialization still exist at run time.
	/// </summary>
	[Foundation.Preserve(AllMembers = true)]
	[System.Diagnostics.DebuggerDisplay ("Current deployment: '{Current}' >> Latest deployment: '{Latest}'")]
	internal class AMDeploymentInfo : AMObject
	{
		bool isLogsEnabled;
		string imageUrl;
		string iosUrl;
		string googlePlayUrl;
		string wp7Url;
		string updateUrl;
		string usageUrl;
		int pushLogsInterval;
		int updateCheckInterval;
		bool pushMessageEnabled;
		string runtimeVersion;
		int applicationStatus;
		string availableStoreVersion;
		string requiredStoreVersion;
		bool isAnalyticsEnabled;
		bool updateRuntimeRequired;
		Dictionary<string, object> extraFields;

		/// <summary>
		/// The table of a deployment data set that holds the deployment information: one row, a
		/// column per property.
		/// </summary>
		internal const string TableName = "deploymentinfo";

		public AMDeploymentInfo()
		{
		}

		/// <summary>
		/// The deployment information in the first row of the deployment table of the data set;
		/// properties whose column is missing or empty keep their default.
		/// </summary>
		public AMDeploymentInfo(System.Data.DataSet data)
		{
			// A null data set, a missing table or a table with no rows returns early, leaving all
			// properties at their defaults: null strings, false flags and Guid.Empty.
			if (data == null || !data.Tables.Contains(TableName) || data.Tables[TableName].Rows.Count == 0)
				return;
			var row = data.Tables[TableName].Rows[0];
			// Gives null for an absent column or a DBNull cell, otherwise the cell as text; a
			// boolean cell holding true gives "True", which bool.TryParse below accepts.
			Func<string, string> text = column => row.Table.Columns.Contains(column) && !row.IsNull(column) ? row[column].ToString() : null;
			Version = text("Version");
			DrawingNumber = text("DrawingNumber");
			Guid hash;
			// A null or malformed hash fails to parse, so HashValue stays Guid.Empty.
			if (Guid.TryParse(text("HashValue"), out hash))
				HashValue = hash;
			usageUrl = text("UsageUrl");
			imageUrl = text("ImageUrl");
			updateUrl = text("UpdateUrl");
			runtimeVersion = text("RuntimeVersion");
			bool flag;
			// bool.TryParse takes only "true" or "false" in any letter case; a cell of "1" fails,
			// so pushMessageEnabled keeps false, and the same holds for the two flags below.
			if (bool.TryParse(text("PushMessageEnabled"), out flag))
				pushMessageEnabled = flag;
			if (bool.TryParse(text("IsAnalyticsEnabled"), out flag))
				isAnalyticsEnabled = flag;
			if (bool.TryParse(text("IsLogsEnabled"), out flag))
				isLogsEnabled = flag;
		}

		/// <summary>
		/// The version, drawing number and hash the server gives the application, beside the
		/// installed version and hash.
		/// </summary>
		internal string Version { get; set; }

		internal string DrawingNumber { get; set; }

		internal Guid HashValue { get; set; }

		internal string LocalVersion { get; set; }

		internal Guid LocalHashValue { get; set; }

		public Guid Current
		{
			set
			{
			}
		}

		public Guid Latest
		{
			set
			{
			}
		}

		public bool UpdateRuntimeRequired
		{
			set
			{
			}
		}

		public string ImageUrl
		{
			get
			{
				return imageUrl;
			}
			set
			{
				imageUrl = value;
			}
		}

		public string UsageUrl
		{
			get
			{
				return usageUrl;
			}
			set
			{
				usageUrl = value;
			}
		}

		public string UpdateUrl
		{
			get
			{
				return updateUrl;
			}
			set
			{
				updateUrl = value;
			}
		}

		public string iOSUrl
		{
			set
			{
			}
		}

		public string GooglePlayUrl
		{
			set
			{
			}
		}

		public string WP7Url
		{
			set
			{
			}
		}

		public int PushLogsInterval
		{
			set
			{
			}
		}

		public int UpdateCheckInterval
		{
			set
			{
			}
		}

		public bool PushMessageEnabled
		{
			get
			{
				return pushMessageEnabled;
			}
			set
			{
				pushMessageEnabled = value;
			}
		}

		public string RuntimeVersion
		{
			get
			{
				return runtimeVersion;
			}
			set
			{
				runtimeVersion = value;
			}
		}

		public DateTime LatestDeploymentDate
		{
			set
			{
			}
		}

		public bool IsLogsEnabled
		{
			get
			{
				return isLogsEnabled;
			}
			set
			{
				isLogsEnabled = value;
			}
		}

		public bool IsAnalyticsEnabled
		{
			get
			{
				return isAnalyticsEnabled;
			}
			set
			{
				isAnalyticsEnabled = value;
			}
		}

		public int ApplicationStatus
		{
			set
			{
			}
		}

		public Dictionary<string, object> ExtraFields
		{
			set
			{
			}
		}

		public object this [string key]
		{
			set
			{
			}
		}

		public string AvailableStoreVersion
		{
			set
			{
			}
		}

		public string RequiredStoreVersion
		{
			set
			{
			}
		}


	}
}
