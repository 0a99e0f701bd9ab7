/*
 * Tags a class or interface with a widget name, a display id and a display text, using the same
 * three constructor shapes as DataConnectorAttribute plus one that takes a flag. Values come from
 * constructors or from write-only named arguments; the display falls back to the name and the id
 * to 0 when not given.
 */
using System;
using System.Runtime.CompilerServices;

namespace System
{
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Interface, AllowMultiple = true, Inherited = false)]
    internal class WidgetAttribute : Attribute
	{
        private string _name = "";
        private int _weergaveid = 0;
        private string _weergave = "";

        public string Name
        {
            set { _name = value; }
        }

        public int WeergaveId
        {
            set { _weergaveid = value; }
        }

        public string Weergave
        {
            set { _weergave = value; }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public WidgetAttribute(string name)
        {
            // With only a name, the name doubles as display and the id stays 0; e.g.
            // [Widget("Clock")] gives name and display "Clock".
            _name = name;
            _weergave = name;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public WidgetAttribute(string name, int displayid)
        {
            _name = name;
            _weergaveid = displayid;
            _weergave = name;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public WidgetAttribute(string name, int displayid, string display)
        {
            _name = name;
            _weergaveid = displayid;
            _weergave = display;
        }

        /// <summary>
        /// A widget with a display of its own name; the flag says nothing of its display id (0).
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public WidgetAttribute(string name, bool hidden, string display)
        {
            _name = name;
            _weergave = display;
        }
    }
}
