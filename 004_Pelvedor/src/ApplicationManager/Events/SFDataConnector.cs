/*
 * Loads the records of one object type from a Salesforce instance as list rows. MakeDataSource
 * picks a fixed query from the item's Query value, builds a bearer-authorized query URL and wraps
 * it in a GenericDataSource backed by a shared cache. When data arrives, the parse handler calls
 * ParseRecords, which fetches the object's describe to label the fields, then stores the records
 * in Data. Values set through ApplicationItem and ServiceProvider are read only at the next
 * MakeDataSource call.
 */
using System.Collections.Generic;
using System.Linq;
using Foundation;
using ObjCRuntime;
using System;
using Pelvedor;

namespace Pelvedor.ApplicationManager.Events
{
	[Preserve(AllMembers=true)]
    [DataConnector ("Salesforce query", 0)]
    class SFDataConnector : DataConnector<IDataSource>, ISupportsApplicationItem, ISupportsServiceProvider
    {
		/// <summary>
		/// {0} is the provider's endpoint URL and {1} is the object name taken from the end of the
		/// chosen query.
		/// </summary>
		private const string ObjectMetaDataUrl = "{0}/services/data/v24.0/sobjects/{1}/describe";
		private const string QueryUrl = "{0}/services/data/v24.0/query?q={1}";
		private const string QueryWhereUrl = "{0}/services/data/v24.0/query?q={1} WHERE {2}";

		/// <summary>
		/// Each query must end in "FROM &lt;object&gt;" with nothing after it, because
		/// MakeDataSource takes the word after the last space as the object name for the describe
		/// URL.
		/// </summary>
		const string AccountsQuery = "SELECT Id, IsDeleted, MasterRecordId, Name, Type, ParentId, BillingStreet, BillingCity, BillingState, BillingPostalCode, BillingCountry, ShippingStreet, ShippingCity, ShippingState, ShippingPostalCode, ShippingCountry, Phone, Fax, AccountNumber, Website, Sic, Industry, AnnualRevenue, NumberOfEmployees, Ownership, TickerSymbol, Description, Rating, Site, OwnerId, CreatedDate, CreatedById, LastModifiedDate, LastModifiedById, SystemModstamp, LastActivityDate, Jigsaw, JigsawCompanyId, AccountSource, SicDesc FROM Account";
		const string LeadsQuery = "SELECT Id, IsDeleted, MasterRecordId, LastName, FirstName, Salutation, Name, Title, Company, Street, City, State, PostalCode, Country, Phone, MobilePhone, Fax, Email, Website, Description, LeadSource, Status, Industry, Rating, AnnualRevenue, NumberOfEmployees, OwnerId, IsConverted, ConvertedDate, ConvertedAccountId, ConvertedContactId, ConvertedOpportunityId, IsUnreadByOwner, CreatedDate, CreatedById, LastModifiedDate, LastModifiedById, SystemModstamp, LastActivityDate, Jigsaw, JigsawContactId, EmailBouncedReason, EmailBouncedDate FROM Lead";
		const string ContactsQuery = "SELECT Id, IsDeleted, MasterRecordId, AccountId, LastName, FirstName, Salutation, Name, OtherStreet, OtherCity, OtherState, OtherPostalCode, OtherCountry, MailingStreet, MailingCity, MailingState, MailingPostalCode, MailingCountry, Phone, Fax, MobilePhone, HomePhone, OtherPhone, AssistantPhone, ReportsToId, Email, Title, Department, AssistantName, LeadSource, Birthdate, Description, OwnerId, CreatedDate, CreatedById, LastModifiedDate, LastModifiedById, SystemModstamp, LastActivityDate, LastCURequestDate, LastCUUpdateDate, EmailBouncedReason, EmailBouncedDate, Jigsaw, JigsawContactId FROM Contact";

		internal GenericDataSource<List<CMSListContent>, string, string> CurrentDataSource { get; private set; }

        public ApplicationItem ApplicationItem
        {
            set { tempItem = value; }
        }

		public ServiceProvider ServiceProvider
        {
            // The as cast leaves the field null for any other provider type, so MakeDataSource
            // then falls back to the configuration's provider or a new one.
            set { salesforceServiceProvider = value as SFServiceProvider; }
        }

        internal SFServiceProvider SalesForceServiceProvider
        {
            get { return salesforceServiceProvider; }
        }

		/// <summary>
		/// Static, so all instances of this connector share one cache, and clearing it in
		/// ActiveAccessToken empties it for every instance.
		/// </summary>
		static readonly Cache<string, string> cache = new Cache<string, string>(5, 1000 * 60);

        SFServiceProvider salesforceServiceProvider;
        ApplicationItem tempItem;
		string activeAccessToken;

		/// <summary>
		/// The token the queries are made with (else the provider's); a new one drops what was
		/// loaded with the old, so the next load asks again.
		/// </summary>
		internal string ActiveAccessToken
		{
			get { return activeAccessToken; }
			set
			{
				activeAccessToken = value;
				cache.ClearMemoryCache();
				ResetDataSource();
			}
		}

		/// <summary>
		/// The records of the last query.
		/// </summary>
		internal SFQueryResponse Data { get; private set; }

		/// <summary>
		/// The records of the item's object (its Query: Account, Lead or Contact) at the signed-in
		/// instance, each with the fields the object's describe names, by label.
		/// </summary>
		protected override IDataSource MakeDataSource(ApplicationItem properties)
		{
			var item = properties ?? tempItem;
			var objectName = item != null ? item["Query"] : null;
			// Only "Lead" and "Contact" choose their own query; any other value, a missing Query
			// or a null item falls to the Account query, so "Opportunity" loads accounts.
			var query = objectName == "Lead" ? LeadsQuery : objectName == "Contact" ? ContactsQuery : AccountsQuery;
			var configuration = item != null ? item.ModuleConfiguration as SFModuleConfiguration : null;
			// Provider order: the one set through ServiceProvider, then the module configuration's
			// connection provider, then a new default SFServiceProvider.
			var provider = salesforceServiceProvider ?? (configuration != null ? configuration.Connection.Provider : null) ?? new SFServiceProvider();
			var headers = new System.Net.WebHeaderCollection();
			headers[System.Net.HttpRequestHeader.Authorization] = "Bearer " + (ActiveAccessToken ?? provider.OAuthAccessToken);
			// EscapeDataString percent-encodes the spaces and commas, so "SELECT Id" goes into the
			// URL as "SELECT%20Id".
			var url = string.Format(QueryUrl, provider.EndpointUrl, Uri.EscapeDataString(query));
			// For LeadsQuery the last word is "Lead", giving ".../sobjects/Lead/describe"; this
			// part of the URL is not escaped.
			var describeUrl = string.Format(ObjectMetaDataUrl, provider.EndpointUrl, query.Substring(query.LastIndexOf(' ') + 1));
			CurrentDataSource = new GenericDataSource<List<CMSListContent>, string, string>(cache, new CacheGetRequest<string>("Salesforce", ImageRequestSize.Mobile, url, headers));
			CurrentDataSource.ParseHandler = data => {
				var rows = ParseRecords(data, describeUrl, headers);
				// ParseRecords gives each row an SFObject under Settings.Z_OBJECT, so the cast
				// holds and Data lists the same records in the same order as the rows.
				Data = new SFQueryResponse { Body = new SFQueryResult { Records = rows.Select(r => (SFObject)r[Settings.Z_OBJECT]).ToList() } };
				return rows;
			};
			return CurrentDataSource;
		}

		/// <summary>
		/// Empty data gives an empty list with no request; otherwise the object's describe is
		/// downloaded synchronously with the same headers on every parse, and each record becomes a
		/// row of its described fields keyed by label.
		/// </summary>
		static List<CMSListContent> ParseRecords(string data, string describeUrl, System.Net.WebHeaderCollection headers)
		{
			var rows = new List<CMSListContent>();
			if (string.IsNullOrEmpty(data))
				return rows;
			SFRootObject description;
			using (var client = new System.Net.WebClient { Headers = headers, Encoding = System.Text.Encoding.UTF8 })
			using (var stream = new System.IO.MemoryStream(System.Text.Encoding.UTF8.GetBytes(client.DownloadString(describeUrl))))
				description = (SFRootObject)new System.Runtime.Serialization.Json.DataContractJsonSerializer(typeof(SFRootObject)).ReadObject(stream);
			var records = Newtonsoft.Json.Linq.JObject.Parse(data)["records"];
			if (records == null)
				return rows;
			foreach (var record in records) {
				var row = new CMSListContent();
				foreach (var field in description.fields ?? new List<SFField>()) {
					var value = record[field.Name];
					// Missing keys and JSON nulls are both skipped, so the row has no entry for
					// them rather than an empty string.
					if (value != null && value.Type != Newtonsoft.Json.Linq.JTokenType.Null)
						row[field.Label ?? field.Name] = value.ToString();
				}
				// Written after the field loop, so these replace any field whose label is Id or
				// Name; a record without them stores null.
				row["Id"] = (string)record["Id"];
				row["Name"] = (string)record["Name"];
				// The ?. leaves Type null when a record has no attributes object.
				row[Settings.Z_OBJECT] = new SFObject { Id = (string)record["Id"], Type = (string)record["attributes"]?["type"] };
				rows.Add(row);
			}
			return rows;
		}
    }
}
