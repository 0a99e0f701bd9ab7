using System;
using System.Collections.Generic;
using Pelvedor.DownloadDataService.UserDataService;

namespace Pelvedor.DataModel
{
	/// <summary>
	/// Preserve with AllMembers stops the Xamarin.iOS linker from removing members that are reached
	/// only through reflection, such as by JSON mapping.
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
		/// <summary>
		/// Untyped values addressed by key, for fields that have no typed property of their own.
		/// </summary>
		Dictionary<string, object> extraFields;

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
			set
			{
			}
		}

		public string UsageUrl
		{
			set
			{
			}
		}

		public string UpdateUrl
		{
			set
			{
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
			set
			{
			}
		}

		public string RuntimeVersion
		{
			set
			{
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
			set
			{
			}
		}

		public bool IsAnalyticsEnabled
		{
			set
			{
			}
		}

		public int ApplicationStatus
		{
			set
			{
			}
		}

		/// <summary>
		/// ExtraFields and the string indexer both work on this key-addressed bag rather than on
		/// the typed fields above.
		/// </summary>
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
