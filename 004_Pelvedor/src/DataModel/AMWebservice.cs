using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;
using System.Text;
using System.Xml.Linq;

using Foundation;

using Pelvedor;
using Pelvedor.Scripting;
using Pelvedor.Services;
using Pelvedor.IoC;

using Newtonsoft.Json;

namespace Pelvedor.DataModel {
    [Preserve(AllMembers = true)]
    [DebuggerDisplay("{Name} ({HttpMethod} {BodyContentType} {Url})")]
    partial class AMWebservice : IDisposable, IScriptableProperties {
        internal const string UpdateAfterProperty = "UpdateAfter";
        internal const string RetryOnFailureProperty = "RetryOnFailure";

        readonly IApplicationService applicationService = ServiceLocator.Get<IApplicationService>();
        readonly object syncRoot = new object();

        bool disposed;

        ReadOnlyCollection<ApplicationItem> entities;
        List<WSDataTable> ddTables;
        List<WSDataField> ddFields;
        List<WSNameSpace> ddNameSpaces;
        List<WSInputParameter> inputParameters;

        ApplicationItem applicationItem;
		Environment.ContentTypeBody bodyContentType;
        WSResultWrapper result;

        ServiceProvider serviceProvider;

        WebHeaderCollection webHeaderCollection;

        internal ApplicationItem ApplicationItem {
            set {
                applicationItem = value;
            }
            private get {
                return applicationItem;
            }
        }

        internal Environment.ContentTypeBody BodyContentType {
            set {
                bodyContentType = value;
            }
            private get {
                return bodyContentType;
            }
        }

        internal List<WSDataTable> DataTables {
            get {
                return ddTables;
            }
        }

        internal List<WSDataField> DataFields {
            get {
                return ddFields;
            }
        }

        internal bool DisableCaching { get; private set; }

        internal bool ClearInputAfterSuccess { get; private set; }

        internal List<WSNameSpace> NameSpaces {
            get {
                return ddNameSpaces;
            }
        }

        internal bool RetryOnFailure { get; private set; }

        internal ReadOnlyCollection<ApplicationItem> Entities {
            get {
                return entities;
            }
        }

        internal List<WSInputParameter> InputParameters {
            get {
                return inputParameters;
            }
        }

        internal bool IsBasedOnStaticDefinition { private get; set; }

        internal bool IsEnterprise { get; private set; }

        internal bool IsLive { get; private set; }

        internal string Name { get; private set; }

        internal Environment.DataProviderMethod HttpMethod { get; private set; }

        [ScriptProperty("Result")]
        [Obfuscation(Exclude = true)]
        internal WSResultWrapper Result {
            get {
                return result;
            }
            private set {
                result = value;
                ScriptingWrapper.SetProperty(this, value);

            }
        }

        [ScriptProperty("HasAuthorization")]
        [Obfuscation(Exclude = true)]
        internal bool HasAuthorization { get; private set; }

        [ScriptProperty("IsAuthorized")]
        [Obfuscation(Exclude = true)]
        internal bool IsAuthorized { get; private set; }

        internal ServiceProvider ServiceProvider {
            set {
                serviceProvider = value;
            }
            private get {
                return serviceProvider;
            }
        }

        internal string Url { get; private set; }

        internal WebHeaderCollection WebHeaderCollection {
            set {
                webHeaderCollection = value;
            }
            get {
                return webHeaderCollection;
            }
        }

        internal bool SupportsPaging { get; private set; }

        /// <summary>
        /// Set by a required, searchable input parameter: the service can be searched.
        /// </summary>
        internal bool SearchEnabled { get; set; }

        /// <summary>
        /// The data the last run returned; null until then and after a parameter changes.
        /// </summary>
        internal DataSet DataSet { get; set; }


        /// <summary>
        /// Setting an entry marks the service as built from a static definition. A name is matched
        /// case-insensitively, and a name that matches more than one parameter throws. An unknown
        /// name adds a new String parameter whose default and current value are both the given
        /// value.
        /// </summary>
        internal string this[string key] {
            set {
                IsBasedOnStaticDefinition = true;

                var input = inputParameters.SingleOrDefault(x => string.Equals(key, x.Name, StringComparison.OrdinalIgnoreCase));
                if(input == null) {
                    input = new WSInputParameter {
                        DefaultValue = value,
                        Name = key,
                        DataType = nameof(String),
                        Value = value
                    };

                    // The UpdateAfter and RetryOnFailure names also become the PropertyName, so
                    // later lookups by PropertyName find parameters created this way.
                    if(string.Equals(key, UpdateAfterProperty, StringComparison.OrdinalIgnoreCase)) {
                        input.PropertyName = UpdateAfterProperty;
                    }

                    if(string.Equals(key, RetryOnFailureProperty, StringComparison.OrdinalIgnoreCase)) {
                        input.PropertyName = RetryOnFailureProperty;
                    }

                    inputParameters.Add(input);
                    return;

                }

                // An existing parameter gets only its current Value changed. DefaultValue stays as
                // loaded, so ResetParameterValues restores the original default.
                input.Value = value;
            }
        }

        /// <summary>
        /// The input list starts empty and not null. Because ProcessInputDefinition returns early
        /// when the list is non-null, the definition is not parsed for objects built through these
        /// constructors.
        /// </summary>
        AMWebservice() {
            entities = new ReadOnlyCollection<ApplicationItem>(new List<ApplicationItem>());
            inputParameters = new List<WSInputParameter>();
        }

        public AMWebservice(ApplicationItem applicationItem) : this() {
            ApplicationItem = applicationItem;
            // The web service item's definition: its name, address and method. A relative address
            // names a call of the portal's web service.
            Name = applicationItem.Name;
            var url = applicationItem[Environment.PropertyDefinitions.DataProvider.Constants.Url];
            Url = url == null || Uri.IsWellFormedUriString(url, UriKind.Absolute) ? url : LaunchHelper.PortalUrl + url;
            // "@Name" in the address stands for the value of that name of the item the web service
            // belongs to (or its default).
            if (Url != null && applicationItem.Parent != null)
                Url = System.Text.RegularExpressions.Regex.Replace(Url, @"@(\w+)", m => Uri.EscapeDataString(applicationItem.Parent.ValueOrDefault(m.Groups[1].Value) ?? m.Value));
            Environment.DataProviderMethod method;
            HttpMethod = Enum.TryParse(applicationItem[Environment.PropertyDefinitions.DataProvider.Constants.Method], true, out method) ? method : Environment.DataProviderMethod.GET;
            // A definition of its input parameters is read as the definition gives them.
            if(applicationItem[Environment.PropertyDefinitions.DataProvider.Constants.InputDefinition] != null) {
                inputParameters = null;
                ProcessInputDefinition();
            }
        }

        [ScriptMethod("Flush")]
        [Obfuscation(Exclude = true)]
        internal void ClearCache(bool keepAuthentication = false) {
            // This marks the cached CMSList table of the web service connection as stale. The
            // keepAuthentication argument is not read here.
            ServiceLocator.Get<DataProviderService>().get(ServiceLocator.Get<IApplicationService>().BuildTableName(typeof(CMSList).Name), "0", CMSList.WebserviceName).MakeStale();
        }

        internal void ResetPagingParameter() {
            // Only the first paging parameter is expected. SingleOrDefault throws if both a
            // token-style and a URL-style paging parameter are present.
            WSInputParameter pagingParameter = inputParameters.SingleOrDefault(x => DataProvider.WELL_KNOWN_VALUES.IsNextPagingParameter(x.Value) || DataProvider.WELL_KNOWN_VALUES.IsNextPagingUrlParameter(x.Value));
            if(pagingParameter == null) return;

            // Restoring the default makes the next request start again from the first page.
            pagingParameter.Value = pagingParameter.DefaultValue;
        }

        internal void ExecuteNextPageRequest() {
            // This checks only for the token-style paging parameter, so a definition with only a
            // next-page URL parameter throws here.
            WSInputParameter pagingParameter = inputParameters.SingleOrDefault(x => DataProvider.WELL_KNOWN_VALUES.IsNextPagingParameter(x.Value));
            if(pagingParameter == null) throw new InvalidOperationException("No value for paging token.");

            AppData.Services.IExternalCMSDataService.GetNextPageForWebService(this);
        }

        internal void FireOnSuccess(DataSet resultData) {
            if(OnSuccess == null)
                return;

            OnSuccess(this, new AMWebserviceOnSuccessEventArgs(resultData));
        }

        internal void FireOnNextPageAvailable(DataSet nextPageData) {
            if(OnNextPageAvailable == null)
                return;

            OnNextPageAvailable(this, new AMWebserviceNextPageOnSuccessEventArgs(nextPageData, SupportsPaging));
        }

        internal void FireOnNextPageAvailable(DataSet nextPageData, byte[] bytes, string message) {
            if(OnNextPageAvailable == null)
                return;
            OnNextPageAvailable(this, new AMWebserviceNextPageOnSuccessEventArgs(nextPageData, Next != null && Next.IsUrl, bytes, message));
        }

        internal void FireOnNextPageFailed(Exception exception = null) {
            if(OnNextPageFailed == null)
                return;

            OnNextPageFailed(this, new AMWebserviceOnFailedEventArgs(exception));
        }

        internal void FireOnCancelled() {
            if(OnCancelled == null)
                return;

            OnCancelled(this, new EventArgs());
        }

        internal void FireOnFailed(Exception ex = null) {
            if(OnFailed != null)
                OnFailed(this, EventArgs.Empty);
            if(OnFailure == null)
                return;

            OnFailure(this, new AMWebserviceOnFailedEventArgs(ex));
        }

        internal void FireOnPreExecute() {
            if(OnPreExecute == null)
                return;

            OnPreExecute(this, new EventArgs());
        }

        internal void FireOnProgress(int percentage) {
            if(OnProgress != null)
                OnProgress(this, new AMWebserviceProgressEventArgs(percentage));
        }

        internal void FireOnProgress(int percentage, string message) {
            if(OnProgress != null)
                OnProgress(this, new AMWebserviceProgressEventArgs(percentage, message));
        }

        /// <summary>
        /// The input definition is parsed at most once. Any non-null list, even an empty one, skips
        /// parsing.
        /// </summary>
        void ProcessInputDefinition() {
            if(inputParameters != null)
                return;

            // Phonebook items build their definition from the output definition. Every other item
            // type parses the input definition as XML. In both cases the parameter list is read
            // from the "Parameters" attribute.
            var inputDefinition = ((ApplicationItem.Type == "Phonebook") ?
                ApplicationItem.TranslateToInputDefinition(ApplicationItem[Environment.PropertyDefinitions.DataProvider.Constants.OutputDefinition], null, true, true) : XElement.Parse(ApplicationItem[Environment.PropertyDefinitions.DataProvider.Constants.InputDefinition]))
                .Attribute("Parameters");

            if(inputDefinition == null) {
                inputParameters = new List<WSInputParameter>();
                return;
            }

            // Parameters are stored as attribute fragments separated by U+2020. Each fragment is
            // wrapped into a <Parameter .../> element to be parsed. Blank fragments, such as one
            // after a trailing separator, are skipped.
            inputParameters = new List<WSInputParameter>((from parameterElement in inputDefinition.Value.Split('\u2020')
                                                          where !string.IsNullOrWhiteSpace(parameterElement)
                                                          select XElement.Parse("<Parameter " + parameterElement + "/>")
                into element
                select new WSInputParameter {
                    // Every attribute read below must exist. A missing one throws
                    // NullReferenceException, and a missing IsUploadParameter throws from the bool
                    // cast.
                    DefaultValue = element.Attribute("DefaultValue").Value,
                    IsUploadParameter = (bool)element.Attribute("IsUploadParameter"),
                    Name = element.Attribute("Name").Value,
                    PropertyName = element.Attribute("PropertyName").Value,
                    DataType = element.Attribute("Type").Value,
                    IsRequired = (bool?)element.Attribute("IsRequired") ?? false,
                    Value = element.Attribute("DefaultValue").Value
                }));
        }

        void ProcessOutputDefinition() {
            // Output is parsed only when all three lists are still null. If any one is already
            // set, it is parsed again.
            if(ddTables != null && ddFields != null && ddNameSpaces != null)
                return;

            var outputDefinition = ApplicationItem.Type == "Phonebook" ?
                ApplicationItem.TranslateToOutputDefinition(ApplicationItem[Environment.PropertyDefinitions.DataProvider.Constants.OutputDefinition], null, true, true).Root :
                XElement.Parse(ApplicationItem[Environment.PropertyDefinitions.DataProvider.Constants.OutputDefinition]);

            var nsElement = outputDefinition.Element("NameSpaces");
            // When there is no NameSpaces element, no tables or fields are read, even if DataTable
            // or DataField elements are present.
            if(nsElement == null) {
                ddTables = new List<WSDataTable>();
                ddFields = new List<WSDataField>();
                ddNameSpaces = new List<WSNameSpace>();

                return;
            }

            ddTables = new List<WSDataTable>();
            ddFields = new List<WSDataField>();
            // Namespaces lacking Prefix or NSURI are dropped. Distinct removes duplicates only if
            // WSNameSpace defines equality by value.
            ddNameSpaces = (from el in nsElement.Elements()
                            where el != null && el.HasAttributes && el.Attribute("Prefix") != null && el.Attribute("NSURI") != null
                            select new WSNameSpace { Prefix = el.Attribute("Prefix").Value, Uri = el.Attribute("NSURI").Value }).Distinct().ToList();

            // Process data tables.
            foreach(var dtElement in outputDefinition.Elements("DataTable"))
                ParseElementAsDataTable(dtElement);

            // Process data fields that are not contained in tables.
            foreach(var dfElement in outputDefinition.Elements("DataField"))
                ParseElementAsDataField(dfElement, null);
        }

        void ParseElementAsDataTable(XElement dataTableElement) {
            // The AMDataTable built here is only used as the parent for its column fields. It is
            // not added to ddTables.
            var dataTable = new AMDataTable(EnsureLeadingSlash(dataTableElement.Element("DataTablePath").Value));
            var dataColumnElements = dataTableElement.Element("DataColumns");
            var innerTableName = dataTableElement.Element("InnerTableName");

            // Columns are parsed only when the table has both DataColumns and InnerTableName. A
            // table without InnerTableName adds no fields.
            if(dataColumnElements != null && innerTableName != null)
                foreach(var dataColumnElement in dataTableElement.Element("DataColumns").Elements())
                    ParseElementAsDataField(dataColumnElement, dataTable);
        }

        void ParseElementAsDataField(XElement dataFieldElement, AMDataTable dataTable) {
            // A field inside a table has its path rebuilt relative to the table's column path. A
            // top-level field keeps its own path with a leading slash.
            var fieldPath = EnsureLeadingSlash(dataFieldElement.Element("DataFieldPath").Value);
            if(dataTable != null)
                fieldPath = DataProvider.BuildPathFragmentFromPath(dataTable.DataColumnPath, fieldPath);

            // A path is treated as templated when it contains an attribute-value pattern (=").
            ddFields.Add(new WSDataField {
                DataTable = dataTable,
                FieldName = dataFieldElement.Element("DisplayName").Value,
                IsNextPagingParameter = fieldPath.Contains(DataProvider.WELL_KNOWN_VALUES.OData_NEXTPAGE_TOKEN),
                IsNextPagingUrlParameter = fieldPath.Contains(DataProvider.WELL_KNOWN_VALUES.OData_NEXTPAGE_URL),
                IsTemplatedField = fieldPath.Contains("=\""),
                Path = fieldPath,
                XmlDataPath = dataFieldElement.Element("XmlDataTypePath").Value
            });
        }

        void ParseElementAsInputParameter(XElement inputParameterElement) {
            inputParameters.Add(new WSInputParameter {
                DefaultValue = inputParameterElement.Attribute("DefaultValue").Value,
                IsUploadParameter = (bool)inputParameterElement.Attribute("IsUploadParameter"),
                Name = inputParameterElement.Attribute("Name").Value,
                DataType = inputParameterElement.Attribute("Type").Value,
                Value = inputParameterElement.Attribute("DefaultValue").Value
            });
        }

        void ParseElementAsNameSpace(XElement nameSpaceElement) {
            ddNameSpaces.Add(new WSNameSpace {
                Prefix = nameSpaceElement.Attribute("Prefix").Value,
                Uri = nameSpaceElement.Attribute("NSURI").Value
            });
        }

        /// <summary>
        /// For example, "a/b" becomes "/a/b", while "/a/b" is returned unchanged.
        /// </summary>
        static string EnsureLeadingSlash(string path) {
            return path.StartsWith("/", StringComparison.InvariantCulture) ? path : "/" + path;
        }

        [ScriptMethod("SetParameterValue")]
        [Obfuscation(Exclude = true)]
        internal void SetParameterValue(string parameterName, object parameterValue) {
            // When called from scripts, the parameter's default is always cleared, so
            // ResetParameterValues afterwards resets it to an empty string.
            SetParameterValue(parameterName, parameterValue, true);
        }

        internal void SetParameterValue(string parameterName, object parameterValue, bool removeDefaultValue) {
            if(inputParameters == null)
                ProcessInputDefinition();

            var matches = inputParameters.Where(param => string.Equals(param.Name, parameterName, StringComparison.OrdinalIgnoreCase));
            // Names are matched case-insensitively. No match throws ArgumentException, and more
            // than one match throws InvalidOperationException from Single.
            if(!matches.Any()) {
                throw new ArgumentException(string.Format(System.Globalization.CultureInfo.InvariantCulture, "No parameter found with matching name ({0}).", parameterName));
            }

            var parameter = matches.Single();
            parameter.Value = parameterValue;
            if(removeDefaultValue) {
                parameter.DefaultValue = "";
            }

            // Any previously loaded data is dropped so the next read reflects the new value.
            DataSet = null;
            // Changing an UpdateAfter parameter marks every cached CMSList connection for the web
            // service as stale, so dependent lists reload.
            if(string.Equals(parameter.PropertyName, UpdateAfterProperty, StringComparison.OrdinalIgnoreCase)) {
                var connections = ServiceLocator.Get<DataProviderService>().Connections;
                var tableName = ServiceLocator.Get<IApplicationService>().BuildTableName(typeof(CMSList).Name);

                foreach(var dataProvider in connections.Where(dataProvider => string.Equals(dataProvider.TableName, tableName, StringComparison.OrdinalIgnoreCase) && string.Equals(dataProvider.ApplicationItemName, CMSList.WebserviceName, StringComparison.OrdinalIgnoreCase))) {
                    dataProvider.MakeStale();
                }

            }
        }

        internal void ProcessQueryStringParameters(UriBuilder uriBuilder, List<WSInputParameter> inputParameters) {
            // Build query string parameters.
            var queryBuilder = new StringBuilder(uriBuilder.Query.TrimStart('?'));
            foreach(var parameter in inputParameters) {
                // Don't add the parameter to the query more than once.
                if(queryBuilder.ToString().Contains(parameter.Name + "=")) continue;

                // Don't add parameters used to track the state of the pagination process.
                if(DataProvider.WELL_KNOWN_VALUES.IsNextPagingParameter(parameter.Value) || DataProvider.WELL_KNOWN_VALUES.IsNextPagingUrlParameter(parameter.Value)) continue;

                // Do replacement of {stuff} type parameters in the path
                if(parameter.Name.Contains("{{") && parameter.Name.Contains("}}")) {
                    uriBuilder.Path = uriBuilder.Path.Replace(parameter.Name, System.Uri.EscapeDataString(Convert.ToString(parameter.Value ?? string.Empty, System.Globalization.CultureInfo.InvariantCulture)));
                    continue;
                }

                // Add parameter to query string.
                queryBuilder.Append(queryBuilder.Length > 0 ? '&' : '?');
                queryBuilder.Append(System.Uri.EscapeDataString(parameter.Name));
                queryBuilder.Append('=');
                queryBuilder.Append(System.Uri.EscapeDataString(Convert.ToString(parameter.Value ?? string.Empty, System.Globalization.CultureInfo.InvariantCulture)));
            }

            // UriBuilder.Query adds its own leading "?", so stray ones are stripped first to avoid
            // "??".
            uriBuilder.Query = queryBuilder.ToString().Trim('?');
        }

        internal void ResetParameterValues() {
            if(inputParameters == null)
                ProcessInputDefinition();

            foreach(var param in inputParameters)
                param.Value = param.DefaultValue;
        }

        #region IDisposable Implementation
        public void Dispose() {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Only OnSuccess subscribers are detached. Other events keep their handlers.
        /// </summary>
        protected virtual void Dispose(bool disposing) {
            if(disposed)
                return;
            if(disposing && OnSuccess != null) {
                foreach(EventHandler<AMWebserviceOnSuccessEventArgs> handler in OnSuccess.GetInvocationList())
                    OnSuccess -= handler;
            }
            disposed = true;
        }
        #endregion

        #region IScriptableProperties Implementation
        public void SetProperty(string name, object value) {
            // Only the "DataSet" name, matched case-insensitively, is handled. Any other property
            // name is ignored.
            if(name.Equals("DataSet", StringComparison.OrdinalIgnoreCase)) {
                DataSet = value as DataSet;
                // A non-empty CMSList deserialized from the data set takes priority over the type
                // checks below.
                var cmsList = DataSet.TableDeserialize<CMSList>();

                if(cmsList != null && cmsList.Any()) {
                    Result = new WSResultWrapper(cmsList);
                    return;
                }

                // These checks inspect value, which is already known here as a DataSet or null.
                // Anything else falls through to an empty-string result.
                if(value is Nullable<DateTime>) {
                    Result = new WSResultWrapper((DateTime?)value);
                    return;
                }

                if(value is Nullable<DateTime>[]) {
                    Result = new WSResultWrapper((DateTime?[])value);
                    return;
                }
                if(value is bool) {
                    Result = new WSResultWrapper((bool)value);
                    return;
                }

                if(value is int) {
                    Result = new WSResultWrapper((int)value);
                    return;
                }

                if(value is int[]) {
                    Result = new WSResultWrapper((int[])value);
                    return;
                }

                if(value is double) {
                    Result = new WSResultWrapper((double)value);
                    return;
                }

                if(value is double[]) {
                    Result = new WSResultWrapper((double[])value);
                    return;
                }

                Result = new WSResultWrapper(string.Empty);
                return;
            }
        }
        #endregion
        #region AMWebserviceEvents
        /// <summary>
        /// Occurs when the webservice execution is completed and parsing of the result is successful.
        /// </summary>
        [field:NonSerialized]
        [field:IgnoreDataMember]
        internal event EventHandler<AMWebserviceOnSuccessEventArgs> OnSuccess;

        /// <summary>
        /// Raised when a call of the service fails (beside OnFailure).
        /// </summary>
        internal event EventHandler OnFailed;

        /// <summary>
        /// Raised when the service's data are due to be read again.
        /// </summary>
        internal event EventHandler AutoRefreshableTimerTimeout;

        internal void FireAutoRefreshableTimerTimeout() {
            if(AutoRefreshableTimerTimeout != null)
                AutoRefreshableTimerTimeout(this, EventArgs.Empty);
        }

        UIComponents.WebserviceDataConnector dataConnector;

        /// <summary>
        /// The connector that calls the service and keeps its answers.
        /// </summary>
        internal UIComponents.WebserviceDataConnector DataConnector {
            get { return dataConnector ?? (dataConnector = new UIComponents.WebserviceDataConnector { Webservice = this }); }
        }

        /// <summary>
        /// The link to the next page of the answer; null when there is none.
        /// </summary>
        internal UIComponents.WebserviceLink Next { get; set; }

        /// <summary>
        /// Only the kept answer is read (property UseCacheOnly of the service).
        /// </summary>
        internal bool UseCacheOnly {
            get { return string.Equals(GetExtendedProperty("UseCacheOnly"), "true", StringComparison.OrdinalIgnoreCase); }
        }

        /// <summary>
        /// Asks for the next page of the answer.
        /// </summary>
        internal void LoadNextPage() {
            if(Next != null && Next.IsUrl)
                DataConnector.Reverse(Next.Url);
        }

        /// <summary>
        /// Occurs when the next page data is available for a query with paging enabled.
        /// </summary>
        [field:NonSerialized]
        [field:IgnoreDataMember]
        internal event EventHandler<AMWebserviceNextPageOnSuccessEventArgs> OnNextPageAvailable;

        /// <summary>
        /// Occurs when an exception occurs during the request/parsing process.
        /// </summary>
        [field:NonSerialized]
        [field:IgnoreDataMember]
        internal event EventHandler<AMWebserviceOnFailedEventArgs> OnFailure;

        /// <summary>
        /// Occurs when a query with paging enabled has an error trying to retrieve more information.
        /// </summary>
        [field:NonSerialized]
        [field:IgnoreDataMember]
        internal event EventHandler<AMWebserviceOnFailedEventArgs> OnNextPageFailed;

        /// <summary>
        /// Occurs before the webservice execution is started.
        /// </summary>
        [field:NonSerialized]
        [field:IgnoreDataMember]
        internal event EventHandler OnPreExecute;


        /// <summary>
        /// Occurs when the webservice returns HTTP status code Unauthorized (401).
        /// </summary>
        [field:NonSerialized]
        [field:IgnoreDataMember]
        internal event EventHandler OnUnauthorized;

        /// <summary>
        /// Occurs when Cancel() is called prior to completion of the data provider execution.
        /// </summary>
        [field:NonSerialized]
        [field:IgnoreDataMember]
        internal event EventHandler OnCancelled;

        /// <summary>
        /// Occurs when an execution attempt is made using one or more invalid input parameters.
        /// </summary>
        [field:NonSerialized]
        [field:IgnoreDataMember]
        internal event EventHandler OnInvalidInputParameters;

        /// <summary>
        /// Occurs when execution progress needs to be reported.
        /// </summary>
        [field:NonSerialized]
        [field:IgnoreDataMember]
        internal event EventHandler<AMWebserviceProgressEventArgs> OnProgress;
        #endregion

        /// <summary>
        /// Runs the web service afresh; each element of the post parameters, when given, sets the
        /// input parameter of its name. The answer or the error arrives through OnSuccess or
        /// OnFailure.
        /// </summary>
        internal void Execute(XElement postParameters) {
            if(postParameters != null) {
                foreach(var parameter in postParameters.Elements())
                    this[parameter.Name.LocalName] = parameter.Value;
            }
            AppData.Services.IExternalCMSDataService.Execute(this, true);
        }

        #region Events as the screens name them
        internal event EventHandler<AMWebserviceOnSuccessEventArgs> Success {
            add { OnSuccess += value; }
            remove { OnSuccess -= value; }
        }

        internal event EventHandler<AMWebserviceOnFailedEventArgs> Failure {
            add { OnFailure += value; }
            remove { OnFailure -= value; }
        }

        internal event EventHandler Cancelled {
            add { OnCancelled += value; }
            remove { OnCancelled -= value; }
        }

        internal event EventHandler PreExecute {
            add { OnPreExecute += value; }
            remove { OnPreExecute -= value; }
        }

        internal event EventHandler InvalidParameters {
            add { OnInvalidInputParameters += value; }
            remove { OnInvalidInputParameters -= value; }
        }

        internal event EventHandler<AMWebserviceProgressEventArgs> Progress {
            add { OnProgress += value; }
            remove { OnProgress -= value; }
        }
        #endregion

        /// <summary>
        /// The input parameters the last run refused: the required ones that had no value.
        /// </summary>
        internal List<WSInputParameter> Parameters { get; private set; } = new List<WSInputParameter>();

        /// <summary>
        /// A property of the web service's item as its definition gives it; null when it has none.
        /// </summary>
        internal string GetExtendedProperty(string name) {
            return applicationItem == null ? null : applicationItem[name];
        }

        /// <summary>
        /// A run needs a value for every required input parameter; those without one are kept in
        /// Parameters.
        /// </summary>
        internal bool ValidateInputParameters() {
            Parameters = InputParameters.Where(parameter => parameter.IsRequired && string.IsNullOrWhiteSpace(Convert.ToString(parameter.Value, System.Globalization.CultureInfo.InvariantCulture))).ToList();
            return Parameters.Count == 0;
        }

        internal void FireOnInvalidInputParameters() {
            if(OnInvalidInputParameters != null)
                OnInvalidInputParameters(this, EventArgs.Empty);
        }

        /// <summary>
        /// The web service of the application's data source of that name (as the settings name
        /// an input set), else the one its definition file (a path among the app's files) gives:
        /// the file's root element is read as a datasource element of the app definition (name,
        /// Url, Method ...).
        /// </summary>
        internal AMWebservice(string input) : this(FindDataSource(input) ?? ReadDefinition(input)) {
        }

        static ApplicationItem FindDataSource(string name) {
            return ServiceLocator.Get<ApplicationContext>()?.Application?.Items?
                .Where(i => i.DataSources != null).SelectMany(i => i.DataSources).FirstOrDefault(i => i.Name == name);
        }

        static ApplicationItem ReadDefinition(string inputDefinition) {
            var path = System.IO.Path.Combine(Foundation.NSBundle.MainBundle.BundlePath, inputDefinition);
            var definition = XElement.Load(path);
            var source = new ApplicationItem((string)definition.Attribute("name")) { IsDataSource = true };
            foreach(var field in typeof(Environment.PropertyDefinitions.DataProvider.Constants).GetFields())
                if(definition.Attribute(field.Name) != null)
                    source[(string)field.GetValue(null)] = (string)definition.Attribute(field.Name);
            return source;
        }

        /// <summary>
        /// Called with the call about to be sent and the parameter values of ExecuteAsync: sets its
        /// headers.
        /// </summary>
        internal Action<ExternalWebCall, Dictionary<string, object>> GetRequest { get; set; }

        /// <summary>
        /// Called with the call once it is answered and the parameter values of ExecuteAsync.
        /// </summary>
        internal Action<ExternalWebCall, Dictionary<string, object>> GetResponse { get; set; }

        /// <summary>
        /// The parameter values of the last ExecuteAsync.
        /// </summary>
        internal Dictionary<string, object> ParameterValues { get; private set; }

        /// <summary>
        /// Runs the web service afresh on the main loop after the present work, each value setting
        /// the input parameter of its name; the answer or the error arrives through OnSuccess or
        /// OnFailure.
        /// </summary>
        internal void ExecuteAsync(Dictionary<string, object> parameterValues) {
            ParameterValues = parameterValues;
            foreach(var parameter in parameterValues)
                this[parameter.Key] = Convert.ToString(parameter.Value, System.Globalization.CultureInfo.InvariantCulture);
            NSRunLoop.Main.BeginInvokeOnMainThread(() => AppData.Services.IExternalCMSDataService.Execute(this, true));
        }

        /// <summary>
        /// Signs the call in with HTTP Basic authentication: the user is the UserPersonId and the
        /// password the UserPassKey of the parameter values.
        /// </summary>
        internal void SetUsernamePasswordBasicAuthenticationHeaders(ExternalWebCall call, Dictionary<string, object> parameterValues) {
            object user, password;
            if(parameterValues == null || !parameterValues.TryGetValue("UserPersonId", out user) || !parameterValues.TryGetValue("UserPassKey", out password))
                return;
            call.Headers["Authorization"] = "Basic " + Convert.ToBase64String(Encoding.UTF8.GetBytes(user + ":" + password));
        }

        /// <summary>
        /// A web service whose answers go to the callback.
        /// </summary>
        internal AMWebservice(EventHandler<AMWebserviceOnSuccessEventArgs> callback) : this() {
            OnSuccess += callback;
        }

        internal string ServiceUrl {
            get { return Url; }
            set { Url = value; }
        }

        internal event EventHandler<AMWebserviceOnFailedEventArgs> OnLoadError {
            add { OnFailure += value; }
            remove { OnFailure -= value; }
        }

        internal event EventHandler<AMWebserviceOnSuccessEventArgs> OnLoadSuccess {
            add { OnSuccess += value; }
            remove { OnSuccess -= value; }
        }

        /// <summary>
        /// Loads the service afresh with the parameter values it has.
        /// </summary>
        internal void Requery() {
            ExecuteAsync(ParameterValues ?? new Dictionary<string, object>());
        }

        /// <summary>
        /// A service of the address, for the item (none: the app's own).
        /// </summary>
        public AMWebservice(ApplicationItem applicationItem, string url) : this() {
            ApplicationItem = applicationItem;
            Url = url;
        }

        Dictionary<string, string> headers = new Dictionary<string, string>();

        /// <summary>
        /// The headers sent with each post (e.g. Authorization).
        /// </summary>
        internal Dictionary<string, string> Headers {
            get { return headers; }
        }

        /// <summary>
        /// The property of the answer the service reads; empty: the whole answer.
        /// </summary>
        internal string PropertyName { get; set; }

        /// <summary>
        /// The function of the server the service calls (posted as "f").
        /// </summary>
        internal string FunctionName { get; set; }

        /// <summary>
        /// A copy with the same address, headers, parameters and handlers.
        /// </summary>
        internal object Clone() {
            var copy = (AMWebservice)MemberwiseClone();
            copy.headers = new Dictionary<string, string>(headers);
            copy.ParameterValues = ParameterValues == null ? null : new Dictionary<string, object>(ParameterValues);
            return copy;
        }

        /// <summary>
        /// Adds the values to those posted.
        /// </summary>
        internal void AddParameters(Dictionary<string, object> parameters) {
            ParameterValues = ParameterValues ?? new Dictionary<string, object>();
            foreach(var parameter in parameters)
                ParameterValues[parameter.Key] = parameter.Value;
        }

        /// <summary>
        /// Posts the function and the values as a form on a worker thread (or this one); the JSON
        /// object answered is the success's one-row table, a failure raises OnFailure.
        /// </summary>
        internal void PostAsync(bool background) {
            System.Action post = () => {
                try {
                    using(var client = new WebClient()) {
                        foreach(var header in headers)
                            client.Headers[header.Key] = header.Value;
                        var form = new System.Collections.Specialized.NameValueCollection();
                        if(!string.IsNullOrEmpty(FunctionName))
                            form["f"] = FunctionName;
                        if(ParameterValues != null)
                            foreach(var value in ParameterValues)
                                form[value.Key] = Convert.ToString(value.Value);
                        var answer = Encoding.UTF8.GetString(client.UploadValues(Url, "POST", form));
                        var table = new DataTable("Result");
                        var json = Newtonsoft.Json.Linq.JObject.Parse(answer);
                        var row = new List<object>();
                        foreach(var property in json.Properties()) {
                            table.Columns.Add(property.Name);
                            row.Add(property.Value.ToString());
                        }
                        table.Rows.Add(row.ToArray());
                        var set = new DataSet();
                        set.Tables.Add(table);
                        FireOnSuccess(set);
                    }
                } catch(Exception ex) {
                    OnFailure?.Invoke(this, new AMWebserviceOnFailedEventArgs(ex));
                }
            };
            if(background)
                System.Threading.ThreadPool.QueueUserWorkItem(state => post());
            else
                post();
        }
    }
}
