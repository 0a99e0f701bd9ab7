using System.Collections.Generic;

namespace Pelvedor.DataModel
{
    internal partial class AMDataField
    {
        DataFieldTemplate template = new DataFieldTemplate();
        readonly List<CMSList> lists = new List<CMSList>();

        /// <summary>
        /// The field of a row's value of the name: its text as the value shown.
        /// </summary>
        public AMDataField()
        {
        }

        internal AMDataField(string name, object value)
        {
            Name = name;
            DisplayName = name;
            Value = value;
        }

        /// <summary>
        /// The field's value in its row, and as the screen shows it (a date or number in the
        /// device's format).
        /// </summary>
        internal object Value { get; set; }

        internal string FriendlyValue
        {
            get
            {
                if (Value == null || Value == System.DBNull.Value)
                    return string.Empty;
                if (Value is System.DateTime)
                    return ((System.DateTime)Value).ToString(System.Globalization.CultureInfo.InvariantCulture);
                return System.Convert.ToString(Value, System.Globalization.CultureInfo.CurrentCulture);
            }
        }

        /// <summary>
        /// The kind of the value (from its type), and of the field in the CMS.
        /// </summary>
        internal Syteza.CRM.CMS.Widgets.BaseFieldType CMSFieldType
        {
            get { return Value is double || Value is decimal || Value is float ? Syteza.CRM.CMS.Widgets.BaseFieldType.Double : Value is System.DateTime ? Syteza.CRM.CMS.Widgets.BaseFieldType.DateTime : Syteza.CRM.CMS.Widgets.BaseFieldType.String; }
        }

        internal Microsoft.Xrm.Sdk.Metadata.AttributeTypeCode AttributeType { get; set; } = Microsoft.Xrm.Sdk.Metadata.AttributeTypeCode.String;

        /// <summary>
        /// Whether the field is a map of its item's position.
        /// </summary>
        internal bool HasMapType { get; set; }

        /// <summary>
        /// The field's settings of the widget (hidden, image only, the kind of view), of its
        /// object (the item image attribute) and of the item's views (map items, chart, like bar).
        /// </summary>
        internal FieldWidgetAttributes WidgetAttributeBag { get; } = new FieldWidgetAttributes();

        internal FieldObjectSettings ObjectWidgetSettingsBag { get; } = new FieldObjectSettings();

        internal FieldItemSettings ItemWidgetSettingsBag { get; } = new FieldItemSettings();

        internal DataFieldTemplate Template
        {
            get { return template; }
            set { template = value ?? new DataFieldTemplate(); }
        }

        /// <summary>
        /// The lists whose rows a field of type List links to.
        /// </summary>
        internal List<CMSList> Lists
        {
            get { return lists; }
        }
    }
}
