using System;
using System.Linq;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq.Expressions;
using System.Reflection;

using Foundation;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

using Pelvedor.Scripting;

namespace Pelvedor
{
    /// <summary>
    /// The debugger shows entries as "[IdDbg] Name", with the name unquoted, so list items can be
    /// told apart while stepping through.
    /// </summary>
    [DebuggerDisplay(@"[{IdDbg}] {Name}", Name = "{Name,nq}")]
    [PelvedorID("4a102aed-e603-4814-b62b-9ab577b5a702")]
    [Preserve(AllMembers=true)]
    [Obfuscation(Exclude = true)]
    class CMSListContent : Pelvedor.DataModel.AMObject, Pelvedor.Scripting.IScriptableProperties
    {
        string imageid;
        string url;
        string name;
        string description;
        bool isactive;
        int order;
        double? lat;
        double? lng;
        string category;
        Dictionary<string, object> extraFields;


        /// <summary>
        /// These properties are write-only, so values can be assigned to them but never read back
        /// through them.
        /// </summary>
        public Guid AMInternalId {
            set { }
        }
        public Guid AMInternalParentId {
            set { }
        }
        public Guid CMSListId {
            set { }
        }
        public string Name {
            get { return name; }
            set { name = value; }
        }
        public string Description {
            get { return description; }
            set { description = value; }
        }
        public bool IsActive {
            set { }
        }
        public int Order {
            get { return order; }
            set { order = value; }
        }
        public double? Lat {
            get { return lat; }
            set { lat = value; }
        }
        public double? Long {
            get { return lng; }
            set { lng = value; }
        }
        public string ImageId {
            get { return imageid; }
            set { imageid = value; }
        }
        public string Url {
            get { return this["Url"] as string; }
            set { this["Url"] = value; }
        }
        /// <summary>
        /// The contact address of the person the content is about, and the days (yyyy-MM-dd) the
        /// person was last met and is listed until.
        /// </summary>
        public string Contact { get; set; }
        public string ValidFrom { get; set; }
        public string ValidTo { get; set; }
        public string Category {
            // Category is a get-only auto-property, so it can only be assigned inside a
            // constructor of this class.
            get; 
        }

        Guid applicationItemId;
        public Guid ApplicationItemId { set { applicationItemId = value; } }

        /// <summary>
        /// The application item the content belongs to; null when the installed application has
        /// no item with that id.
        /// </summary>
        public ApplicationItem ParentCMSItem {
            get { return CommandHandler.FindApplicationItem(item => item.Id == applicationItemId); }
        }
        /// <summary>
        /// The content's parts: the element its fields give (its Type, Tag, Url and Target) when
        /// it names a Type, its image (field Image, else its ImageUrl or ImageId) and its file (field File).
        /// </summary>
        public List<CMSListContentItem> Items
        {
            get
            {
                var items = new List<CMSListContentItem>();
                if (this["Type"] is string type)
                    items.Add(new CMSListContentItem { Type = type, Tag = this["Tag"] as string, Location = Url, WebLocation = this["Target"] as string });
                var image = ImageUrl;
                if (!string.IsNullOrEmpty(image))
                    items.Add(new CMSListContentItem { Type = "image", WebLocation = image });
                if (this["File"] is string file && file.Length > 0)
                    items.Add(new CMSListContentItem { Type = "file", WebLocation = file });
                return items;
            }
        }
        public string Background { get { return this["Background"] as string; } }
        /// <summary>
        /// The address of the content's largest image: its LargeImage field, else its image.
        /// </summary>
        /// <summary>
        /// The address of the content's image: its Image field, else its ImageId.
        /// </summary>
        public string ImageUrl { get { return this["Image"] as string ?? this["ImageUrl"] as string ?? ImageId; } }
        public string LargestImage { get { return this["LargeImage"] as string ?? this["Image"] as string ?? ImageId; } }
        public string Title { get { return this["Title"] as string ?? Name; } }
        /// <summary>
        /// The content's id, as the video made from it keeps it.
        /// </summary>
        public Guid ContentGuid { get { return Id; } }
        /// <summary>
        /// The platform field of a video row ("ios", "yt", "vimeo", "cdn"); empty when not given.
        /// </summary>
        public string contentPlatform { get { return Convert.ToString(this["Platform"]) ?? string.Empty; } }
        public DateTime? PublishDateTime { set { } }
        public string ExternalDataSourceID { set { } }
        public bool IsFavorite { set { } }


        public Dictionary<string, object> ExtraFields { set { } }

        /// <summary>
        /// Who made the content; items without one are not saved as help files.
        /// </summary>
        public string Producer { get; set; }

        public Pelvedor.DataModel.CMSContentType? ContentType { get; set; }

        /// <summary>
        /// Writes the item's content (its description) to the file.
        /// </summary>
        public void StoreAsFile(string path, ApplicationInfo application)
        {
            System.IO.File.WriteAllText(path, description ?? string.Empty);
        }

        public CMSListContent()
        {
        }

        /// <summary>
        /// This constructor builds a new item from an existing one.
        /// </summary>
        public CMSListContent(CMSListContent source)
        {
            name = source.name;
            description = source.description;
            imageid = source.imageid;
            if (source.extraFields != null)
                extraFields = new Dictionary<string, object>(source.extraFields);
        }

        /// <summary>
        /// A new item with this item's values.
        /// </summary>
        internal CMSListContent Copy()
        {
            return new CMSListContent(this);
        }

        /// <summary>
        /// An item holding the given fields.
        /// </summary>
        public CMSListContent(Dictionary<string, string> fields)
        {
            foreach (var field in fields)
                this[field.Key] = field.Value;
        }

        // The fields of a contact.
        public string Firstname { get { return this["Firstname"] as string; } }
        public string Surname { get { return this["Surname"] as string; } }
        public string Email { get { return this["Email"] as string; } }
        public string PhoneNumber { get { return this["PhoneNumber"] as string; } }
        public string Mobile { get { return this["Mobile"] as string; } }
        public string Fax { get { return this["Fax"] as string; } }
        public string OfficePhone { get { return this["OfficePhone"] as string; } }
        public string Address1 { get { return this["Address1"] as string; } }
        public string City { get { return this["City"] as string; } }
        public string Region { get { return this["Region"] as string; } }
        public string PostalCode { get { return this["PostalCode"] as string; } }
        public string Country { get { return this["Country"] as string; } }


        /// <summary>
        /// Fast implementation to set a single extra field.
        /// </summary>
        /// <param name="key">Key.</param>
        /// <param name="value">Value.</param>
        public void SaveValue(string key, string value)
        {
        }

        /// <summary>
        /// The id of the related row this row holds in the relation field, as text; null when
        /// the field is empty.
        /// </summary>
        internal string GetIdFromRelation(Pelvedor.DataModel.AMDataField field)
        {
            var value = field != null ? this[field.Name] : null;
            return value != null ? System.Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture) : null;
        }

        /// <summary>
        /// Values by field name; a name never written reads as null.
        /// </summary>
        /// <summary>
        /// The code the content is known by when scanned (its QRCode field); null without one.
        /// </summary>
        internal string QRCode { get { return this["QRCode"]?.ToString(); } }

        public object this[string key]
        {
            get
            {
                object value;
                if (extraFields != null && extraFields.TryGetValue(key, out value))
                    return value;
                // The name and description are fields of the content as well.
                return key == "Name" ? name : key == "Description" ? description : key == "RelatedEntity" ? RelatedEntity : null;
            }
            set
            {
                if (extraFields == null)
                    extraFields = new Dictionary<string, object>();
                extraFields[key] = value;
            }
        }

        /// <summary>
        /// The values as text by field name (any case); a name never written reads as null.
        /// </summary>
        internal ContentValues Values
        {
            get { return new ContentValues(this); }
        }

        /// <summary>
        /// The text view of a content's values (CMSListContent.Values).
        /// </summary>
        internal class ContentValues : Dictionary<string, string>
        {
            readonly CMSListContent content;

            public ContentValues(CMSListContent content) : base(StringComparer.OrdinalIgnoreCase)
            {
                this.content = content;
                if (content.extraFields != null)
                    foreach (var field in content.extraFields)
                        base[field.Key] = field.Value == null ? null : field.Value.ToString();
            }

            public new string this[string key]
            {
                get
                {
                    string value;
                    return TryGetValue(key, out value) ? value : content[key] as string;
                }
                set { base[key] = value; }
            }
        }

        public void SetProperty(string name, object value)
        {
        }

        /// <summary>
        /// The field's value as text; false when the field holds nothing.
        /// </summary>
        internal bool GetField(string name, out string value)
        {
            var field = this[name];
            value = field != null ? System.Convert.ToString(field, System.Globalization.CultureInfo.InvariantCulture) : null;
            return value != null;
        }

        /// <summary>
        /// What the content brings with it.
        /// </summary>
        [Flags]
        internal enum ContentStatus
        {
            None = 0,
            HasDetailTemplate = 1,
        }

        internal ContentStatus StatusOfContent { get; set; }

        /// <summary>
        /// The address (relative to the app's files) of the content's detail page.
        /// </summary>
        public string UrlDetail { get; set; }

        /// <summary>
        /// The names of the fields the content holds: its name and description when set, then the
        /// others in the order they were written.
        /// </summary>
        internal IEnumerable<string> FieldNames
        {
            get
            {
                if (name != null)
                    yield return "Name";
                if (description != null)
                    yield return "Description";
                if (extraFields != null)
                    foreach (var key in extraFields.Keys)
                        if (key != "Name" && key != "Description")
                            yield return key;
            }
        }

        /// <summary>
        /// The contents of the entry, each with the contents it holds.
        /// </summary>
        internal CMSContentList Content { get; set; } = new CMSContentList();

        /// <summary>
        /// The rows this row refers to.
        /// </summary>
        internal References References { get; } = new References();

        /// <summary>
        /// The date the content is sorted by: its Date field (a feed item's publication date).
        /// </summary>
        public DateTime SortDate
        {
            get
            {
                var date = this["Date"];
                return date is DateTime ? (DateTime)date : date != null ? Convert.ToDateTime(date, System.Globalization.CultureInfo.InvariantCulture) : DateTime.MinValue;
            }
        }

        /// <summary>
        /// The id of the content at its source (a feed item's guid).
        /// </summary>
        /// <summary>
        /// The row's id as its data gives it (its Id field), else its own id as text.
        /// </summary>
        public object IdAsObject { get { return this["Id"]?.ToString() ?? Id.ToString(); } }

        /// <summary>
        /// The row's fields, one a value it holds.
        /// </summary>
        internal List<Pelvedor.DataModel.AMDataField> DataFields {
            get { return FieldNames.Select(name => new Pelvedor.DataModel.AMDataField(name, this[name])).ToList(); }
        }

        /// <summary>
        /// Where the row came from: the data source of the widget that listed it.
        /// </summary>
        internal RowDataProvider DataProvider { get { return new RowDataProvider(ParentCMSItem); } }

        /// <summary>
        /// A cart line's values: its currency (field Currency, else the euro), whether it is a
        /// comparison line (field Comparison), its order amount, unit price (field Price), amount
        /// (field Amount, else 1), cost price and sales price (price times amount).
        /// </summary>
        public Environment.Currency Currency { get { Environment.Currency c; return Enum.TryParse(this["Currency"] as string, out c) ? c : Environment.Currency.EUR; } }
        public bool Comparison { get { return string.Equals(this["Comparison"]?.ToString(), "true", StringComparison.OrdinalIgnoreCase); } }
        public decimal OrderAmount { get { return Number("OrderAmount", 0); } }
        public decimal UnitSalesPrice { get { return Number("Price", 0); } }
        public decimal Amount { get { return Number("Amount", 1); } }
        public double CostPrice { get { return (double)Number("CostPrice", 0); } }
        public double SalesPrice { get { return (double)(UnitSalesPrice * Amount); } }

        decimal Number(string field, decimal defaultValue)
        {
            return this[field] != null ? Convert.ToDecimal(this[field], System.Globalization.CultureInfo.InvariantCulture) : defaultValue;
        }

        public string Subtitle { get { return this["Subtitle"] as string; } }
        public int Likes { get { return this["Likes"] != null ? Convert.ToInt32(this["Likes"]) : 0; } }
        public int Comments { get { return this["Comments"] != null ? Convert.ToInt32(this["Comments"]) : 0; } }

        public string ExternId { get { return this["ExternId"] as string; } }

        /// <summary>
        /// The position of the content in its feed.
        /// </summary>
        public int HeadlineIndex { get { return this["HeadlineIndex"] != null ? Convert.ToInt32(this["HeadlineIndex"]) : 0; } }


        /// <summary>
        /// The author of the content (a feed item's author).
        /// </summary>
        public string Author { get { return this["Author"] as string; } }

        /// <summary>
        /// The subtitle of the article.
        /// </summary>
        public string ArticleSubtitle { get { return this["ArticleSubtitle"] as string; } }

        /// <summary>
        /// The header, title and subtitle of the article's paragraph.
        /// </summary>
        public string ParagraphHeader { get { return this["ParagraphHeader"] as string; } }
        public string ParagraphTitle { get { return this["ParagraphTitle"] as string; } }
        public string ParagraphSubtitle { get { return this["ParagraphSubtitle"] as string; } }

        /// <summary>
        /// The field of a settings row, and how many items of a page were seen with it filled.
        /// </summary>
        internal string FieldName { get; set; }

        /// <summary>
        /// The content's fields as text, by name; reading a field it lacks throws.
        /// </summary>
        /// <summary>
        /// The content's fields, in the order written (its metadata).
        /// </summary>
        internal ContentFields Fields { get { return new ContentFields(this); } }

        /// <summary>
        /// The kinds of loyalty campaign a content item can be.
        /// </summary>
        internal enum CMSCampaignType { RedeemReward, BalanceAccount, SelfCheckIn }

        /// <summary>
        /// Where content comes from.
        /// </summary>
        internal enum CMSType { CMSList, ContentfulList }

        /// <summary>
        /// Where a content was made (its source system).
        /// </summary>
        internal enum CMSSource { CMS, Contentful }

        /// <summary>
        /// The ids of the app items of the child contents, in the children's order (field AppItemId of each).
        /// </summary>
        internal System.Collections.Generic.IEnumerable<Guid> CMSAppItemIdChildObjects
        {
            get { return System.Linq.Enumerable.Select(CMSChildObjects, c => { Guid id; Guid.TryParse(c["AppItemId"]?.ToString(), out id); return id; }); }
        }

        /// <summary>
        /// Where the content comes from (the app's CMS lists unless set).
        /// </summary>
        internal CMSType Source { get; set; } = CMSType.CMSList;

        /// <summary>
        /// The content items this one holds.
        /// </summary>
        internal System.Collections.ObjectModel.ReadOnlyCollection<CMSListContent> CMSChildObjects
        {
            get { return Content.OfType<CMSListContent>().ToList().AsReadOnly(); }
        }

        /// <summary>
        /// The value a layout bound to this content shows for the name.
        /// </summary>
        internal object ResolveDataSource(string name)
        {
            return this[name];
        }

        /// <summary>
        /// The kind of user the content is for (field UserType; customers when it names none).
        /// </summary>
        internal Pelvedor.DataModel.ApplicationUser.UserType UserType
        {
            get
            {
                Pelvedor.DataModel.ApplicationUser.UserType type;
                return Enum.TryParse(Convert.ToString(this["UserType"]), true, out type) ? type : Pelvedor.DataModel.ApplicationUser.UserType.Customer;
            }
        }

        /// <summary>
        /// The menu the content is listed under (field ParentMenu).
        /// </summary>
        internal string ParentMenu { get { return this["ParentMenu"] as string; } }

        /// <summary>
        /// What the CMS keeps of the content (its tags, field Tags).
        /// </summary>
        internal CMSContentInfo CMSContent { get { return new CMSContentInfo(this["Tags"] as string); } }

        /// <summary>
        /// The campaign type the tags name (the first tag that is one); a reward to redeem when none is.
        /// </summary>
        internal static CMSCampaignType GetCampaignTypeByTags(string tags)
        {
            foreach (var tag in (tags ?? string.Empty).Split(','))
            {
                CMSCampaignType type;
                if (Enum.TryParse(tag.Trim(), true, out type))
                    return type;
            }
            return CMSCampaignType.RedeemReward;
        }

        internal Dictionary<string, string> CMSDictionary
        {
            get { return FieldNames.ToDictionary(n => n, n => this[n]?.ToString()); }
        }

        internal int ReportedCount { get; set; }

        System.Dynamic.ExpandoObject data;

        /// <summary>
        /// The content's values by name, as one object (an ExpandoObject, whose members are its
        /// fields): the row's values that are set, and the data fields added to it.
        /// </summary>
        internal IDictionary<string, object> Data
        {
            get
            {
                IDictionary<string, object> values = data ?? (data = new System.Dynamic.ExpandoObject());
                // Only what changed is written, so that reading the values while going through their
                // keys leaves the keys as they were.
                foreach (var name in FieldNames.ToList())
                {
                    object kept;
                    var value = this[name];
                    if (value != null && (!values.TryGetValue(name, out kept) || !Equals(kept, value)))
                        values[name] = value;
                    else if (value == null && values.ContainsKey(name))
                        values.Remove(name);
                }
                return values;
            }
        }

        /// <summary>
        /// The layout the content is shown with when it stands for an item's row.
        /// </summary>
        internal PromptLayout Prompt { get; set; }

        /// <summary>
        /// The Salesforce record the content shows.
        /// </summary>
        internal SFObject sfRecord { get; set; }

        /// <summary>
        /// The items the content's rows open.
        /// </summary>
        internal List<ApplicationItem> ApplicationItems { get; private set; }

        /// <summary>
        /// The items become those the content's rows open.
        /// </summary>
        /// <summary>
        /// The first of the content's items that matches; null when none does or it has none.
        /// </summary>
        internal ApplicationItem FindApplicationItem(Predicate<ApplicationItem> match)
        {
            return ApplicationItems == null ? null : ApplicationItems.Find(match);
        }

        internal void ResolveApplicationItems(List<ApplicationItem> items)
        {
            ApplicationItems = items;
        }

        /// <summary>
        /// When the row was last changed.
        /// </summary>
        internal DateTime CurrentUpdate { get; set; }

        /// <summary>
        /// Sets a field for every public property of the source, by the property's name.
        /// </summary>
        internal void SetProperties(object source)
        {
            foreach (var property in source.GetType().GetProperties())
                this[property.Name] = property.GetValue(source, null);
        }

        /// <summary>
        /// The HTML layout the content is shown with, the titles it shows when it has no data of
        /// its own, its data fields and the instructions its cell is built from.
        /// </summary>
        internal string Layout { get; set; }
        internal string DefaultTitle { get; set; }
        internal string DefaultContentTitle { get; set; }
        internal string Instructions { get; set; }

        /// <summary>
        /// A named value of a content.
        /// </summary>
        internal class DataField
        {
            internal string Name { get; set; }
            internal CMSListContent Parent { get; set; }
            internal object Value { get; set; }

            /// <summary>
            /// A field added to a content's values is its name and value.
            /// </summary>
            public static implicit operator KeyValuePair<string, object>(DataField field)
            {
                return new KeyValuePair<string, object>(field.Name, field.Value);
            }
        }

        internal int Identifier {
            get
            {
                int identifier;
                return int.TryParse(System.Convert.ToString(this["Identifier"], System.Globalization.CultureInfo.InvariantCulture), out identifier) ? identifier : 0;
            }
        }

        /// <summary>
        /// The values of the content by data field.
        /// </summary>
        internal DataRepresentation DataRepresentation
        {
            get { return new DataRepresentation(this); }
        }

        /// <summary>
        /// The content's HTML (a feed item's Value field); empty when it has none.
        /// </summary>
        internal object Value
        {
            get { return this["Value"] ?? string.Empty; }
        }

        /// <summary>
        /// The content's fields by their lower-case names.
        /// </summary>
        internal Dictionary<string, object> Tags
        {
            get { return FieldNames.GroupBy(n => n.ToLowerInvariant()).ToDictionary(g => g.Key, g => this[g.First()]); }
        }

        /// <summary>
        /// The data source the content came from.
        /// </summary>
        internal IDataSource ParentDataSource { get; set; }

        /// <summary>
        /// The feed item shown: the content itself.
        /// </summary>
        internal CMSListContent ActiveRssItem
        {
            get { return this; }
        }

        /// <summary>
        /// The file (or, when not kept, the address) of the feed item's image.
        /// </summary>
        internal string ImageFile { get; set; }

        /// <summary>
        /// A beacon row: the beacon's proximity UUID, major and minor numbers (its fields of those
        /// names), the row's own Uuid, the transmit power it is seen with (OnDisplay), whether it
        /// triggers on entering or leaving its range (OnEntry, OnExit) and the range it triggers in
        /// (Range: 0 immediate, 1 near, 2 far). Range is read by name (reflection), so it is public.
        /// </summary>
        internal string ProximityUuid
        {
            get { return Convert.ToString(this["ProximityUuid"]); }
        }

        internal int Major
        {
            get { return BeaconNumber("Major"); }
        }

        internal int Minor
        {
            get { return BeaconNumber("Minor"); }
        }

        internal string Uuid
        {
            get { return Convert.ToString(this["Uuid"] ?? this["Id"]); }
        }

        internal int OnDisplay
        {
            get { return BeaconNumber("OnDisplay"); }
        }

        internal bool OnEntry
        {
            get { return string.Equals(Convert.ToString(this["OnEntry"]), "true", StringComparison.OrdinalIgnoreCase); }
        }

        internal bool OnExit
        {
            get { return string.Equals(Convert.ToString(this["OnExit"]), "true", StringComparison.OrdinalIgnoreCase); }
        }

        public int Range
        {
            get { return BeaconNumber("Range"); }
        }

        int BeaconNumber(string field)
        {
            int number;
            return int.TryParse(Convert.ToString(this[field]), System.Globalization.NumberStyles.Integer, System.Globalization.CultureInfo.InvariantCulture, out number) ? number : 0;
        }

        /// <summary>
        /// The address of the item's whole story (a feed item's link): its Url.
        /// </summary>
        internal string FullStoryUrl
        {
            get { return Url; }
        }

        /// <summary>
        /// The item's headline (its Name) without HTML tags.
        /// </summary>
        internal string HeadlineStripped
        {
            get { return Pelvedor.New.U.StripHTMLTags(Name); }
        }

        /// <summary>
        /// The item's small image: its image id or address.
        /// </summary>
        internal string Thumbnail
        {
            get { return ImageId; }
        }

        /// <summary>
        /// The content's fields by their names.
        /// </summary>
        internal Dictionary<string, object> Attributes
        {
            get { return FieldNames.Distinct().ToDictionary(n => n, n => this[n]); }
        }

        /// <summary>
        /// The value of the content's field, as it is kept (text, a date ...); null when it has none.
        /// </summary>
        internal dynamic GetAttribute(string name)
        {
            return this[name];
        }

        /// <summary>
        /// The cache id under which an item's current row is kept (WeakCache).
        /// </summary>
        internal static string CreateCacheId()
        {
            return "CMSListContent";
        }

        /// <summary>
        /// The content's number in the CMS (its CmsId field); 0 when it has none.
        /// </summary>
        internal long CmsId
        {
            get
            {
                long id;
                return long.TryParse(System.Convert.ToString(this["CmsId"], System.Globalization.CultureInfo.InvariantCulture), out id) ? id : 0;
            }
        }

        /// <summary>
        /// The fields of the content by name.
        /// </summary>
        internal ContentProperties Properties
        {
            get { return new ContentProperties(this); }
        }

        /// <summary>
        /// The structure (the kind of content) the content is of.
        /// </summary>
        internal Pelvedor.DataModel.ContentStructure ContentStructure { get; set; } = new Pelvedor.DataModel.ContentStructure();

        /// <summary>
        /// Removes the field; false when the content does not hold it.
        /// </summary>
        internal bool RemoveField(string name)
        {
            return extraFields != null && extraFields.Remove(name);
        }

        /// <summary>
        /// Puts the fields in the order of their names.
        /// </summary>
        internal void SortFields()
        {
            if (extraFields != null)
                extraFields = extraFields.OrderBy(field => field.Key, StringComparer.Ordinal).ToDictionary(field => field.Key, field => field.Value);
        }

        /// <summary>
        /// The value at a dotted path of field names (e.g. "Location.Name"), then the language
        /// asked; a plain value stands for every language. Null when a step is missing.
        /// </summary>
        internal object GetValueFromKeyPath(string keyPath, string language = null)
        {
            object current = this;
            var path = language == null ? keyPath : keyPath + "." + language;
            foreach (var part in path.Split('.'))
            {
                var content = current as CMSListContent;
                var values = current as IDictionary<string, object>;
                if (content != null)
                    current = content[part];
                else if (values != null)
                    current = values.TryGetValue(part, out current) ? current : null;
                if (current == null)
                    return null;
            }
            return current;
        }

        /// <summary>
        /// The content as an entity that records relate to: its identity is its Id field.
        /// </summary>
        internal Pelvedor.DataModel.Entity Entity
        {
            get { return new Pelvedor.DataModel.Entity(this["Id"] == null ? Id.ToString() : System.Convert.ToString(this["Id"], System.Globalization.CultureInfo.InvariantCulture)); }
        }

        /// <summary>
        /// Stores the content at the portal: its fields (the name and description among them) as one
        /// row with its Id field, posted as DataSet XML to the table its item's
        /// data source reads (the data source's Url, e.g. Notes), which keeps one row per Id.
        /// Content of no item, or of an item without a data source, is not stored.
        /// </summary>
        internal void Save()
        {
            SaveRow();
        }

        /// <summary>
        /// The id of the record the content relates to (e.g. the attendee's user); null when none.
        /// </summary>
        internal string RelatedEntityID
        {
            get { return this["RelatedEntityID"] == null ? null : System.Convert.ToString(this["RelatedEntityID"], System.Globalization.CultureInfo.InvariantCulture); }
            set { this["RelatedEntityID"] = value; }
        }

        /// <summary>
        /// The user the content stands for (an attendee): known by its related entity's id, else its own,
        /// under its name.
        /// </summary>
        internal Pelvedor.DataModel.ApplicationUser RelatedEntity
        {
            get
            {
                Guid id;
                return Guid.TryParse(RelatedEntityID ?? System.Convert.ToString(this["Id"], System.Globalization.CultureInfo.InvariantCulture), out id) ? new Pelvedor.DataModel.ApplicationUser { AccountId = id, FullName = Name } : null;
            }
        }

        void SaveRow()
        {
            var item = ParentCMSItem;
            var source = item == null || item.DataSources == null ? null : item.DataSources.FirstOrDefault();
            var table = source == null ? null : source["Url"];
            if (string.IsNullOrEmpty(table))
                return;
            var row = new System.Data.DataTable(table);
            row.Columns.Add("Id", typeof(string));
            var values = new List<object> { this["Id"] == null ? null : System.Convert.ToString(this["Id"], System.Globalization.CultureInfo.InvariantCulture) };
            foreach (var field in new[] { "Name", "Description" }.Concat(extraFields != null ? extraFields.Keys.Where(k => k != "Id" && k != "Name" && k != "Description") : Enumerable.Empty<string>()))
            {
                row.Columns.Add(field, typeof(string));
                values.Add(this[field] == null ? null : System.Convert.ToString(this[field], System.Globalization.CultureInfo.InvariantCulture));
            }
            row.Rows.Add(values.ToArray());
            var data = new System.Data.DataSet("NewDataSet");
            data.Tables.Add(row);
            var body = new System.IO.StringWriter();
            data.WriteXml(body);
            try
            {
                using (var client = new System.Net.WebClient())
                {
                    client.Headers[System.Net.HttpRequestHeader.ContentType] = "text/xml";
                    client.UploadString(LaunchHelper.PortalUrl + table, body.ToString());
                }
            }
            catch (System.Net.WebException ex)
            {
                Debug.Error("{0}: {1}", "CMSListContent.Save", ex.Message);
            }
        }
}
}
