using System;
using System.Collections.Generic;
using System.Net;
using System.Web.Services;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;

namespace Pelvedor
{
	/// <summary>
	/// Shape of one field entry in an object-describe response; each DataMember name must match the
	/// JSON key exactly, so renaming a property is safe but changing a Name string breaks
	/// deserialization.
	/// </summary>
	[DataContractAttribute(Name="field")]
	public class SFField
	{
		[DataMemberAttribute(Name="name")]
		public string Name { get; set; }
		[DataMemberAttribute(Name="length")]
		public int Length { get; set; }
		[DataMemberAttribute(Name="type")]
		public string Type { get; set; }
		[DataMemberAttribute(Name="label")]
		public string Label { get; set; }
		[DataMemberAttribute(Name="byteLength")]
		public int ByteLength { get; set; }
		[DataMemberAttribute(Name="unique")]
		public bool Unique { get; set; }
		[DataMemberAttribute(Name="calculated")]
		public bool Calculated { get; set; }
		[DataMemberAttribute(Name="scale")]
		public int Scale { get; set; }
		[DataMemberAttribute(Name = "precision")]
		public int Precision { get; set; }
		[DataMemberAttribute(Name = "nameField")]
		public bool NameField { get; set; }
		[DataMemberAttribute(Name = "sortable")]
		public bool Sortable { get; set; }
		[DataMemberAttribute(Name = "filterable")]
		public bool Filterable { get; set; }
		[DataMemberAttribute(Name = "nillable")]
		public bool Nillable { get; set; }
		[DataMemberAttribute(Name = "caseSensitive")]
		public bool CaseSensitive { get; set; }
		[DataMemberAttribute(Name = "writeRequiresMasterRead")]
		public bool WriteRequiresMasterRead { get; set; }
		[DataMemberAttribute(Name="externalId")]
		public bool ExternalId { get; set; }
		[DataMemberAttribute(Name="idLookup")]
		public bool IdLookup { get; set; }
		[DataMemberAttribute(Name = "autoNumber")]
		public bool AutoNumber { get; set; }
		[DataMemberAttribute(Name="soapType")]
		public string SoapType { get; set; }
		[DataMemberAttribute(Name="restrictedPicklist")]
		public bool RestrictedPicklist { get; set; }
		[DataMemberAttribute(Name = "namePointing")]
		public bool NamePointing { get; set; }
		[DataMemberAttribute(Name = "custom")]
		public bool Custom { get; set; }
		[DataMemberAttribute(Name = "defaultedOnCreate")]
		public bool DefaultedOnCreate { get; set; }
		[DataMemberAttribute(Name = "deprecatedAndHidden")]
		public bool DeprecatedAndHidden { get; set; }
		[DataMemberAttribute(Name = "htmlFormatted")]
		public bool HtmlFormatted { get; set; }
		/// <summary>
		/// These members keep lowercase property names; the JSON key comes from the attribute, so
		/// changing the C# name does not affect parsing.
		/// </summary>
		[DataMemberAttribute(Name="dependentPicklist")]
		public bool dependentPicklist { get; set; }
		[DataMemberAttribute(Name = "relationshipName")]
		public string relationshipName { get; set; }
		[DataMemberAttribute(Name = "digits")]
		public int digits { get; set; }
		[DataMemberAttribute(Name = "createable")]
		public bool createable { get; set; }
		[DataMemberAttribute(Name = "updateable")]
		public bool updateable { get; set; }
		[DataMemberAttribute(Name="groupable")]
		public bool Groupable { get; set; }
		[DataMemberAttribute(Name="permissionable")]
		public bool Permissionable { get; set; }
	}

	/// <summary>
	/// Top-level describe payload: an object name plus its field list; fields stays null if the key
	/// is absent from the JSON.
	/// </summary>
	[DataContractAttribute(Name="RootObject")]
	public class SFRootObject
	{
		[DataMemberAttribute(Name="name")]
		public string name { get; set; }
		[DataMemberAttribute(Name = "fields")]
		public List<SFField> fields { get; set; }
	}

	/// <summary>
	/// Shares the contract name "RootObject" with SFRootObject; the contract name matters only for
	/// serializers that check the root name, so both types can coexist in one namespace.
	/// </summary>
	[DataContractAttribute(Name="RootObject")]
	class SFToken
	{
		/// <summary>
		/// Keys follow the OAuth token response's snake_case names; all values are kept as strings,
		/// including issued_at.
		/// </summary>
		[DataMemberAttribute(Name="id")]
		public string Id { get; set; }
		[DataMemberAttribute(Name="issued_at")]
		public string IssuedAt { get; set; }
		[DataMemberAttribute(Name="scope")]
		public string Scope { get; set; }
		[DataMemberAttribute(Name = "instance_url")]
		public string InstanceUrl { get; set; }
		[DataMemberAttribute(Name="signature")]
		public string Signature { get; set; }
		[DataMemberAttribute(Name="access_token")]
		public string AccessToken { get; set; }
	}

	/// <summary>
	/// Holds the OAuth token pair, endpoint and header set used for calls to the service.
	/// </summary>
	class SFServiceProvider : OAuth2ServiceProvider
	{
		/// <summary>
		/// Stands apart from any app item: the Salesforce screens make it themselves and give it the token.
		/// </summary>
		internal SFServiceProvider()
			: base(new ServiceProvider(null))
		{
			// A sign-in kept on the device from before holds.
			OAuthAccessToken = Settings.Get<string>(SavedKey + "access_token");
			EndpointUrl = Settings.Get<string>(SavedKey + "instance_url");
		}

		/// <summary>
		/// The key the values of a sign-in are kept on the device under, before each value's name.
		/// </summary>
		const string SavedKey = "Salesforce.";

		/// <summary>
		/// Where the sign-in asks for a token: the setting PELVEDOR_SALESFORCE_URL, else Salesforce's own
		/// login address.
		/// </summary>
		static string LoginUrl
		{
			get { return System.Environment.GetEnvironmentVariable("PELVEDOR_SALESFORCE_URL") ?? "https://login.salesforce.com/"; }
		}

		internal bool IsLoggedIn
		{
			get { return !string.IsNullOrEmpty(OAuthAccessToken); }
		}

		internal string AccessToken
		{
			get { return OAuthAccessToken; }
			set { OAuthAccessToken = value; }
		}

		/// <summary>
		/// Told the values of a sign-in once it is answered (access_token, instance_url, ...; error
		/// and error_description when refused).
		/// </summary>
		internal event Action<Dictionary<string, string>> LoginCallback;

		/// <summary>
		/// The address of the screen the sign-in returns to.
		/// </summary>
		internal string UpdateURI { get; set; }

		/// <summary>
		/// The data connector of the provider's item.
		/// </summary>
		internal DataConnector<IDataSource> DataConnector { get; set; }

		internal DataConnector<IDataSource> ActiveDataConnector
		{
			get { return DataConnector; }
		}

		/// <summary>
		/// Signs in with the device's Salesforce account (the account store's "salesforce" account,
		/// named user:password) through OAuth2's username-password flow, with the connected app of the
		/// app's settings SalesforceClientId and SalesforceClientSecret. A device without such an
		/// account does not sign in. The answer is kept and told to LoginCallback on the main thread.
		/// </summary>
		internal void Login()
		{
			var store = new Accounts.ACAccountStore();
			var account = System.Linq.Enumerable.FirstOrDefault(store.FindAccounts(store.FindAccountType("salesforce")));
			if (account == null)
				return;
			var split = account.Username.LastIndexOf(':');
			var username = split < 0 ? account.Username : account.Username.Substring(0, split);
			var password = split < 0 ? string.Empty : account.Username.Substring(split + 1);
			string clientId = null, clientSecret = null;
			var application = ApplicationContext.Instance != null ? ApplicationContext.Instance.Application : null;
			if (application != null) {
				application.Settings.TryGetValue("SalesforceClientId", out clientId);
				application.Settings.TryGetValue("SalesforceClientSecret", out clientSecret);
			}
			System.Threading.Tasks.Task.Run(() => {
				var parameters = new Dictionary<string, string>();
				string answer;
				try {
					using (var client = new WebClient { Encoding = System.Text.Encoding.UTF8 }) {
						client.Headers[HttpRequestHeader.ContentType] = "application/x-www-form-urlencoded";
						answer = client.UploadString(LoginUrl.TrimEnd('/') + "/services/oauth2/token", "grant_type=password"
							+ "&client_id=" + Uri.EscapeDataString(clientId ?? string.Empty)
							+ "&client_secret=" + Uri.EscapeDataString(clientSecret ?? string.Empty)
							+ "&username=" + Uri.EscapeDataString(username)
							+ "&password=" + Uri.EscapeDataString(password));
					}
				}
				catch (WebException e) {
					answer = null;
					if (e.Response != null)
						using (var reader = new System.IO.StreamReader(e.Response.GetResponseStream()))
							answer = reader.ReadToEnd();
					if (string.IsNullOrEmpty(answer))
						parameters["error"] = e.Message;
				}
				try {
					if (!string.IsNullOrEmpty(answer))
						foreach (var pair in Newtonsoft.Json.Linq.JObject.Parse(answer))
							parameters[pair.Key] = pair.Value.ToString();
				}
				catch (Newtonsoft.Json.JsonException) {
					parameters["error"] = answer;
				}
				if (parameters.ContainsKey("access_token")) {
					SaveAuthorizationParamters(parameters);
					OAuthAccessToken = parameters["access_token"];
					EndpointUrl = parameters.ContainsKey("instance_url") ? parameters["instance_url"] : null;
				}
				new Foundation.NSObject().BeginInvokeOnMainThread(() => {
					var callback = LoginCallback;
					if (callback != null)
						callback(parameters);
				});
			});
		}

		internal string OAuthAccessToken { get; set; }
		internal string OAuthRefreshToken { get; set; }
		internal string EndpointUrl { get; set; }
		/// <summary>
		/// Only this class can replace the header collection; callers can read it and change its
		/// contents.
		/// </summary>
		internal WebHeaderCollection OAuthWebHeaderCollection { get; private set; }
		/// <summary>
		/// Keeps the values of a sign-in on the device (each under its name), so that it holds for the
		/// next start; null forgets the kept token and instance.
		/// </summary>
		public static void SaveAuthorizationParamters(Dictionary<string, string> parameters)
		{
			var defaults = Foundation.NSUserDefaults.StandardUserDefaults;
			if (parameters == null) {
				defaults.RemoveObject(SavedKey + "access_token");
				defaults.RemoveObject(SavedKey + "instance_url");
				return;
			}
			foreach (var parameter in parameters)
				defaults.SetString(parameter.Value, SavedKey + parameter.Key);
		}
	}
}
