using System;
using System.Collections.Generic;
using System.Linq;
using Foundation;
using System.Diagnostics;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;

namespace Pelvedor.DataModel
{
	[Serializable]
	[DebuggerDisplay("Input parameter '{Name}' > Value: '{Value}', DefaultValue: '{DefaultValue}'")]
	[Preserve(AllMembers = true)]
	sealed class WSInputParameter
	{
		internal static readonly Regex LookupParameterRegex;
		
        
		/// <summary>
		/// The template handler, automated value and data type are not serialized and are empty
		/// after deserialization.
		/// </summary>
		[NonSerialized]
		private TextTemplate valueTemplateHandler;
		
		[NonSerialized]
        object lastKnownAutomatedValue;

		[NonSerialized]
		string dataType;
		
		object defaultValue;

		bool isRequired;

		bool isParameterBound;

		bool isSearchable;

		string name;

		WSParamterType parameterType;

		object value;

		string template;

		AMWebservice webService;

        /// <summary>
        /// The setter ignores the value, so the id read is always Guid.Empty.
        /// </summary>
        internal WSParameterId Id
        {
            get { return Guid.Empty; }
            set
            {
               
            }
        }
        
        internal string DataType
		{
			get { return dataType; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				dataType = value;
			}
		}
        
		internal Guid? DataTypeId
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
            }
        }

        /// <summary>
        /// A null default is still stored; in debug builds it also triggers a failure message.
        /// </summary>
        internal object DefaultValue
		{
			get { return defaultValue; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				defaultValue = value;
				if (defaultValue == null)
				{
                    Debug.Fail($"Value was null on {GetType().Name}.{nameof(DefaultValue)}.");
					return;
				}
			}
		}
        
        internal bool IsRequired
		{
			get { return isRequired; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
                isRequired = value;
				// A required parameter should appear at most once in its web service; the name
				// must be set before this check counts it.
				if (value == false)
				{
					return;
				}
				int itemsCount = 0;
				if (webService != null)
				{
					itemsCount = webService.InputParameters.Count(p => p.Name == name);
				}
                
				Debug.Assert(itemsCount < 2);
			}
		}

        internal bool IsParameterBound
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				isParameterBound = value;
			}
		}
        
        internal bool IsSearchable
		{
			get { return isSearchable; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				isSearchable = value;
				// Search is enabled on the web service only when the parameter is both searchable
				// and required, so IsRequired must be set first.
				if ((value == true) && (isRequired == true))
				{
			        Debug.Assert(webService != null);
                    webService.SearchEnabled = isSearchable;
				}
			}
		}
		
        internal string Name
        {
            get { return name; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                name = value;
            }
        }
        
		/// <summary>
		/// The web service property the parameter feeds (such as UpdateAfter or RetryOnFailure);
		/// empty for a plain parameter.
		/// </summary>
		internal string PropertyName { get; set; }

		internal bool IsUploadParameter { get; set; }

		/// <summary>
		/// Where the value comes from, and what it carries for the service provider's authorization.
		/// </summary>
		internal InputParameterKind InputParameterKind { get; set; }

		internal WSInputParameterType InputParameterType { get; set; }

		/// <summary>
		/// The value of an authorization parameter as it was read or last saved, and the standard
		/// (OAuth) name it goes by, e.g. "client_id".
		/// </summary>
		internal string ParameterValue { get; set; }

		internal string StandardParameterName { get; set; }

		/// <summary>
		/// The application setting that holds the parameter's authorization.
		/// </summary>
		internal string AuthorizationKey { get; set; }

		/// <summary>
		/// The bounds a numeric value is kept within; null for no bound.
		/// </summary>
		internal object MinimalValue { get; set; }

		internal object MaximalValue { get; set; }

		/// <summary>
		/// The service provider the parameter authorizes.
		/// </summary>
		internal ServiceProvider DataProvider { get; set; }

		internal WSParamterType ParameterType
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                parameterType = value;
            }
        }
        
		internal object Value
		{
			get { return value; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this.value = value;
			}
		}

		internal string ValueTemplate
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this.template = value;
				
				// Setting the template rebuilds its handler each time.
				this.valueTemplateHandler = new TextTemplate(this.template);
			}
		}

		internal AMWebservice WebService
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                webService = value;
            }
		}

		public WSInputParameter()
		{
		}



		/// <summary>
		/// The authorization parameters of the given type and kind: those of the items of the
		/// installed applications and those stored in DbManager.
		/// </summary>
		internal static List<WSInputParameter> ReadList(WSInputParameterType type, InputParameterKind kind)
		{
			var service = IoC.ServiceLocator.Get<Services.IApplicationService>();
			var parameters = service?.InstalledApplications?.Values
				.Where(a => a.Items != null)
				.SelectMany(a => a.Items)
				.SelectMany(i => i.ListAuthorizationParameter) ?? Enumerable.Empty<WSInputParameter>();
			return parameters.Concat(DbManager.InputParameters)
				.Where(p => p.InputParameterType == type && p.InputParameterKind == kind)
				.Distinct()
				.ToList();
		}

		/// <summary>
		/// The names the value template refers to as {name}, separated by commas; null without a
		/// template.
		/// </summary>
		internal string UriNames()
		{
			if (string.IsNullOrEmpty(this.template))
			{
				return null;
			}
			return string.Join(",", Regex.Matches(this.template, @"\{([^{}]+)\}").Cast<Match>().Select(m => m.Groups[1].Value));
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
        internal void Reset()
		{
			// Parameters that are neither editable nor protected always lose their value on reset.
			if (this.parameterType != WSParamterType.ParameterTypeEditable && this.parameterType != WSParamterType.ParameterTypeProtected)
			{
				this.Value = null;
				return;
			}
			object value = default(object);
			// Editable or protected parameters keep their value only when required; others are
			// cleared.
			if (this.isRequired)
			{
				value = this.value;
			}
			this.Value = value;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal void SetValue(object value, bool directValue = false)
		{
			// Only content-id parameters store a value here; null is rejected and directValue has
			// no effect.
			if (dataType == PropertyKeys.PropertyKeyContentId)
			{
				if (value == null)
				{
					Debug.Fail("Value is accidentially null.");
					return;
				}
				this.value = value;

			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal void SetValueUsingTemplate(object value)
		{
            SetValue(value, directValue: false);
		}

		/// <summary>
		/// The lower bound as a whole number; no bound reads as int.MinValue.
		/// </summary>
		internal int MinValue
		{
			get { return MinimalValue == null ? int.MinValue : Convert.ToInt32 (MinimalValue, System.Globalization.CultureInfo.InvariantCulture); }
		}

		/// <summary>
		/// The id of the form component the parameter fills.
		/// </summary>
		internal string ComponentId { get; set; }

		/// <summary>
		/// The form control's settings for this parameter (e.g. an image picker's size and required flag).
		/// </summary>
		internal WSInputParameterMapping Mapping { get; set; }

		/// <summary>
		/// Set when the control's value was taken away, so the next check treats the value as missing.
		/// </summary>
		internal bool ForceBindingCheckOnValidationChange { get; set; }

		/// <summary>
		/// A required parameter (or mapping) is valid only with a value that is not empty.
		/// </summary>
		internal bool IsValid()
		{
			bool required = isRequired || (Mapping != null && Mapping.Required);
			if (!required)
				return true;
			if (ForceBindingCheckOnValidationChange)
				return false;
			return value != null && value.ToString().Length > 0;
		}

		/// <summary>
		/// Starts the checks over: a value taken away no longer counts.
		/// </summary>
		internal void ResetValidState()
		{
			ForceBindingCheckOnValidationChange = false;
		}

		internal string ValidationErrorMessage
		{
			get { return IsValid() ? null : string.Format("{0} is required", name); }
		}

		internal object GetValue()
		{
			return Value;
		}
    }
}
