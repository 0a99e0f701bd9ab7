/*
 * Holds a catalogue of widget kinds read from the "Widgets" table of a DataSet. LoadDesignerInfo
 * fills two collections the constructor creates: WidgetDefinitions, keyed by widget name, and
 * WidgetNames, a list of display names paired with names. Nested classes describe a widget, its
 * properties, their data types and the choices of an enumerated type, and an enum names the kinds
 * of value editor. Each load replaces the catalogue built by the one before.
 */
using System.Diagnostics;

using System;
using System.Collections.Generic;
using System.Data;
using System.Xml.Serialization;

namespace Pelvedor
{
	class DesignerManager
	{
		Dictionary<string, DesignerManager.WidgetDefinition> Definitions;

		internal Dictionary<int, ApplicationItem> MenuStyles;

		/// <summary>
		/// Keyed by widget name; a later row with the same name replaces the earlier definition.
		/// </summary>
		internal Dictionary<string, DesignerManager.WidgetDefinition> WidgetDefinitions { get; }

		/// <summary>
		/// Null data or a missing "Widgets" table leaves both collections unchanged; otherwise both
		/// are cleared before any row is read, so a table with no usable rows empties the
		/// catalogue.
		/// </summary>
		public void LoadDesignerInfo(DataSet data) {
			var widgets = data == null ? null : data.Tables["Widgets"];
			if (widgets == null)
				return;
			WidgetDefinitions.Clear();
			WidgetNames.Clear();
			foreach (DataRow row in widgets.Rows) {
				// The "as string" cast gives null for DBNull, so rows with a null or empty name
				// are skipped and appear in neither collection.
				var name = row["Name"] as string;
				if (string.IsNullOrEmpty(name))
					continue;
				// The DisplayName column is optional; when it is missing or holds DBNull, the name
				// is shown instead, e.g. a row named "Excel" with no display name lists as
				// "Excel".
				var displayName = widgets.Columns.Contains("DisplayName") ? row["DisplayName"] as string : null;
				WidgetDefinitions[name] = new WidgetDefinition {
					Name = name,
					DisplayName = displayName ?? name,
					Description = widgets.Columns.Contains("Description") ? row["Description"] as string : null
				};
				// Each kept row adds an entry, so two rows named "Excel" give one dictionary entry
				// (from the second row) but two list entries.
				WidgetNames.Add(new WidgetNaam { Display = displayName ?? name, Name = name });
			}
		}

		/// <summary>
		/// Kept in table row order, which the dictionary does not preserve.
		/// </summary>
		public List<DesignerManager.WidgetNaam> WidgetNames { get; }

		void AddMenuStyle(ApplicationItem style)
		{
		}

		/// <summary>
		/// Pairs the text shown to the user with the widget name it stands for.
		/// </summary>
		internal class WidgetNaam
		{
			string display;

			string name;

			public string Display
			{
				set {
					display = value;
				}
			}

			public string Name
			{
				set {
					name = value;
				}
			}
		}

        /// <summary>
        /// Describes one widget kind; LoadDesignerInfo sets only its Name, DisplayName and
        /// Description.
        /// </summary>
        [DebuggerDisplay("[{Id}]{Name}")]
        [Foundation.Preserve(AllMembers = true)]
        internal class WidgetDefinition
		{
			internal static WidgetDefinition Unknown;

			string imageId;

			string name;

			string displayName;

			string description;

			bool isSystem;

			bool isVisible;

			bool isMenu;

			bool isObsolete;

			int order;

			/// <summary>
			/// The settings this widget kind offers, each described by a PropertyDefinition.
			/// </summary>
			public List<DesignerManager.PropertyDefinition> Properties;

			public Guid Id
			{
				set {
				}
			}

			public string ImageId
			{
				set {
				}
			}

			public string Name
			{
				set {
					name = value;
				}
			}

			public string DisplayName
			{
				set {
					displayName = value;
				}
			}

			public string Description
			{
				set {
					description = value;
				}
			}

			public bool IsSystem
			{
				set {
				}
			}

			public bool IsVisible
			{
				set {
				}
			}

			public bool IsMenu
			{
				set {
				}
			}

			public bool IsObsolete
			{
				set {
				}
			}

			public bool IsDataSource { get; }

			public int Order
			{
				set {
				}
			}

			public Guid? ParentId
			{
				set {
				}
			}


			public bool CanShow { get; }

			public bool CanChange { get; }

			public List<WidgetDefinition> ChildWidgets { get; }
		}

        /// <summary>
        /// Describes one setting of a widget, with the DataType its value has.
        /// </summary>
        [DebuggerDisplay("[{Id}]{Name} {DataType.Name}")]
        [Foundation.Preserve(AllMembers = true)]
        internal class PropertyDefinition
		{
			int order;

			string name;

			string displayName;

			string defaultValue;

			bool isSystem;

			bool isVisible;

			bool isRequired;

			DesignerManager.DataType dataType;

			public Guid Id
			{
				set {
				}
			}

			public int Order
			{
				set {
				}
			}

			public string Name
			{
				set {
				}
			}

			public string DisplayName
			{
				set {
				}
			}

			public string DefaultValue
			{
				set {
				}
			}

			public bool IsSystem
			{
				set {
				}
			}

			public bool IsVisible
			{
				set {
				}
			}

			public bool IsRequired
			{
				set {
				}
			}

			public bool HasDefaultValue { get; }

			public bool IsVisualHint { get; }

			public Guid WidgetId
			{
				set {
				}
			}

			public Guid DataTypeId
			{
				set {
				}
			}

			public DesignerManager.DataType DataType
			{
				set {
				}
			}

			public bool CanShow { get; }

			public bool CanChange { get; }
		}

        /// <summary>
        /// Describes the type of a property's value: its editor kind, maximum length, SQL type and,
        /// for enumerated types, the allowed Items.
        /// </summary>
        [DebuggerDisplay("[{Id}]{Name} {SqlType}")]
        [Foundation.Preserve(AllMembers = true)]
        internal class DataType
        {
            string name;

            int? index;

            int maxLength;

            string sqlType;

            List<DataTypeEnum> items;

            DataEditorType editorType;

            public Guid Id
            {
                set {
                }
            }

            public string Name
            {
                set {
                }
            }

            public int? Index
            {
                set {
                }
            }

            public int MaxLength
            {
                set {
                }
            }

            public string SqlType
            {
                set {
                }
            }

            public List<DataTypeEnum> Items
            {
                set {
                }
            }

            public DataEditorType EditorType
            {
                set {
                }
            }
        }

        /// <summary>
        /// One allowed choice of an enumerated DataType, with its value, order and images.
        /// </summary>
        [DebuggerDisplay("[{Id}]{Name}")]
        [Foundation.Preserve(AllMembers = true)]
        internal class DataTypeEnum
        {
            string name;

            string displayName;

            int value;

            int order;

            bool isVisible;

            string imageId;

            string imageSmallId;

            public Guid Id
            {
                set {
                }
            }

            public Guid DataTypeId
            {
                set {
                }
            }

            public string Name
            {
                set {
                }
            }

            public string DisplayName
            {
                set {
                }
            }

            public int Value
            {
                set {
                }
            }

            public int Order
            {
                set {
                }
            }

            public bool IsVisible
            {
                set {
                }
            }

            public string ImageId
            {
                set {
                }
            }

            public string ImageSmallId
            {
                set {
                }
            }
        }

        /// <summary>
        /// The kind of editor a DataType names through EditorType.
        /// </summary>
        public enum DataEditorType
        {
            Integer,

            Boolean,

            String,

            Enum,

            Url,

            Email,

            Image,

            Html,

            MultiLineString,

            Twitter,

            Facebook,

            Instagram,

            LinkedIn,

            MenuStyle
        }

        /// <summary>
        /// An empty catalogue; LoadDesignerInfo fills it.
        /// </summary>
        internal DesignerManager()
        {
            // The properties are get-only, so these instances last for the manager's life;
            // LoadDesignerInfo clears and refills them rather than replacing them.
            WidgetDefinitions = new Dictionary<string, DesignerManager.WidgetDefinition>();
            WidgetNames = new List<DesignerManager.WidgetNaam>();
        }
    }
}
