using System;
using Foundation;

namespace Pelvedor.Widgets.DataList
{
    /// <summary>
    /// The model of one view of a DataList: which kind of control it is and whether it is the
    /// default one. Two models are equal when their Name is.
    /// </summary>
    internal class DataListView : IDisposable
    {
        internal static readonly DataListView List = new DataListView(Environment.DataListView.List, DLViewType.List);
        internal static readonly DataListView Map = new DataListView(Environment.DataListView.Map, DLViewType.Map);
        internal static readonly DataListView Calendar = new DataListView(Environment.DataListView.Calendar, DLViewType.Calendar);
        internal static readonly DataListView Graph = new DataListView(Environment.DataListView.Graph, DLViewType.Graph);

        internal DataListView(Environment.DataListView name, DLViewType type)
        {
            Name = name;
            Type = type;
        }

        internal Environment.DataListView Name { get; private set; }

        internal DLViewType Type { get; private set; }

        internal bool IsDefaultView { get; set; }

        internal bool DefaultViewChanged { get; set; }

        /// <summary>
        /// The control type a toggle to this view shows.
        /// </summary>
        internal DLViewType ReferencedViewType
        {
            get { return Type; }
        }

        internal bool TryMatchViewController(DLControl control)
        {
            return control != null && control.Type == Type;
        }

        internal static DataListView FromName(Environment.DataListView name)
        {
            switch (name)
            {
                case Environment.DataListView.Map: return new DataListView(name, DLViewType.Map);
                case Environment.DataListView.Calendar: return new DataListView(name, DLViewType.Calendar);
                case Environment.DataListView.Graph: return new DataListView(name, DLViewType.Graph);
                case Environment.DataListView.CoverFlow: return new DataListView(name, DLViewType.CoverFlow);
                case Environment.DataListView.JavaScript: return new DataListView(name, DLViewType.JavaScript);
                default: return new DataListView(name, DLViewType.List);
            }
        }

        internal static DataListView FromType(DLViewType type)
        {
            switch (type)
            {
                case DLViewType.Map: return new DataListView(Environment.DataListView.Map, type);
                case DLViewType.Calendar: return new DataListView(Environment.DataListView.Calendar, type);
                case DLViewType.Graph: return new DataListView(Environment.DataListView.Graph, type);
                case DLViewType.CoverFlow: return new DataListView(Environment.DataListView.CoverFlow, type);
                case DLViewType.JavaScript: return new DataListView(Environment.DataListView.JavaScript, type);
                default: return new DataListView(Environment.DataListView.List, type);
            }
        }

        public static implicit operator Environment.DataListView(DataListView view)
        {
            return view == null ? Environment.DataListView.List : view.Name;
        }

        public static explicit operator NSString(DataListView view)
        {
            return view == null ? null : new NSString(view.Name.ToString());
        }

        public static explicit operator DataListView(string value)
        {
            Environment.DataListView name;
            if (String.IsNullOrEmpty(value) || !Enum.TryParse(value, true, out name))
                return null;
            return FromName(name);
        }

        public static bool operator ==(DataListView a, DataListView b)
        {
            if (ReferenceEquals(a, b)) return true;
            if (ReferenceEquals(a, null) || ReferenceEquals(b, null)) return false;
            return a.Name == b.Name;
        }

        public static bool operator !=(DataListView a, DataListView b)
        {
            return !(a == b);
        }

        public override bool Equals(object obj)
        {
            return this == (obj as DataListView);
        }

        public override int GetHashCode()
        {
            return (int)Name;
        }

        public void Dispose()
        {
        }
    }
}
