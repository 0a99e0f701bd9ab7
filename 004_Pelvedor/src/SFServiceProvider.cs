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
			: base(new ServiceProvider((ApplicationItem)null))
		{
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
		/// Currently a no-op, so passing parameters here stores nothing.
		/// </summary>
		public static void SaveAuthorizationParamters(Dictionary<string, string> parameters)
		{
		}
	}
}
