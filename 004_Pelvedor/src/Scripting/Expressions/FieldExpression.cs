/*
 * Resolves a dotted path such as name.a.b at run time by reflection. Owner looks up the head name
 * as a variable in the scope, and Read then takes each following segment as a property or public
 * field of the current value. Evaluate reports the final value, or any exception raised on the
 * way, synchronously through EvaluationCompleted. SetValue walks every segment but the last in the
 * same way, then writes the last one after converting the value to the member's type; an
 * IScriptableProperties owner receives names its type cannot write.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using Pelvedor.Scripting.Internals;

namespace Pelvedor.Scripting.Expressions
{
    public class FieldExpression : Expression
    {
        /// <summary>
        /// These are the segments after the head name. With an empty list, Evaluate reports the
        /// variable's own value, but SetValue needs at least one segment because it indexes the
        /// last.
        /// </summary>
        private readonly List<string> _fields;
        private readonly string _name;

        public FieldExpression(string name, List<string> fields)
        {
            _name = name;
            _fields = fields;
        }

        public override event EventHandler<ResultEventArgs> EvaluationCompleted;

        /// <summary>
        /// Reads the named value, then each field of it in turn (a property or field, by its own
        /// name or its script name; for a control proxy, its view's when the proxy has none to read).
        /// </summary>
        public override void Evaluate(Scope scope)
        {
            // Errors are caught so they reach the subscriber as a ResultEventArgs carrying the
            // exception rather than escaping Evaluate.
            ResultEventArgs result;
            try {
                object value = Owner(scope);
                foreach (var field in _fields)
                    value = Read(value, field);
                result = new ResultEventArgs(value);
            }
            catch (Exception e) {
                result = new ResultEventArgs(e);
            }
            if (EvaluationCompleted != null) EvaluationCompleted(this, result);
        }

        /// <summary>
        /// Sets the last field of the path to the value, converted to the member's type.
        /// </summary>
        public void SetValue(Scope scope, object value)
        {
            object owner = Owner(scope);
            for (int i = 0; i < _fields.Count - 1; i++)
                owner = Read(owner, _fields[i]);
            var name = _fields[_fields.Count - 1];
            // For an IScriptableProperties owner, a name with no writable member on its type goes
            // to SetProperty; a writable member of that name still takes precedence.
            if (owner is IScriptableProperties && Member(owner.GetType(), name, false) == null) {
                ((IScriptableProperties)owner).SetProperty(name, value);
                return;
            }
            var member = Member(owner == null ? null : owner.GetType(), name, false);
            if (member == null)
                throw new ScriptExecuteException(string.Format("'{0}.{1}' cannot be set.", _name, string.Join(".", _fields)));
            var property = member as PropertyInfo;
            // Member returns only a property or a field, so a non-property member is a field.
            var type = property != null ? property.PropertyType : ((FieldInfo)member).FieldType;
            var converted = Convert(value, type);
            if (property != null)
                property.SetValue(owner, converted, null);
            else
                ((FieldInfo)member).SetValue(owner, converted);
        }

        object Owner(Scope scope)
        {
            // A symbol of any other kind under this name counts as unknown too.
            var variable = scope.Lookup(_name) as VariableSymbol;
            if (variable == null)
                throw new ScriptExecuteException(string.Format("'{0}' is unknown.", _name));
            return variable.Value;
        }

        static object Read(object owner, string name)
        {
            if (owner == null)
                throw new ScriptExecuteException(string.Format("'{0}' is read from null.", name));
            var member = Member(owner.GetType(), name, true);
            // A ControlProxy that lacks the member falls back to its View. owner is switched to
            // the view, so the segment is read from the view and any error names the view's type.
            if (member == null && owner is ControlProxy && ((ControlProxy)owner).View != null) {
                owner = ((ControlProxy)owner).View;
                member = Member(owner.GetType(), name, true);
            }
            if (member == null)
                throw new ScriptExecuteException(string.Format("'{0}' has no '{1}'.", owner.GetType().Name, name));
            var property = member as PropertyInfo;
            return property != null ? property.GetValue(owner, null) : ((FieldInfo)member).GetValue(owner);
        }

        /// <summary>
        /// The property (or field) of the name that can be read or written, as asked.
        /// </summary>
        static MemberInfo Member(Type type, string name, bool read)
        {
            if (type == null)
                return null;
            // IgnoreCase is combined with public and non-public instance members, so a property
            // matches in any letter case and at any accessibility.
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.IgnoreCase;
            foreach (var property in type.GetProperties(flags)) {
                // Indexed properties are skipped because they need arguments.
                if (property.GetIndexParameters().Length > 0)
                    continue;
                // ScriptPropertyAttribute's PropertyName gives a second name the script may use,
                // also compared ignoring case.
                var attribute = property.GetCustomAttributes(typeof(ScriptPropertyAttribute), true).OfType<ScriptPropertyAttribute>().FirstOrDefault();
                if (!string.Equals(property.Name, name, StringComparison.OrdinalIgnoreCase)
                    && (attribute == null || !string.Equals(attribute.PropertyName, name, StringComparison.OrdinalIgnoreCase)))
                    continue;
                // A property with a matching name but no getter (when reading) or no setter (when
                // writing) is passed over and the search continues; GetGetMethod(true) and
                // GetSetMethod(true) also accept non-public accessors.
                if (read ? property.CanRead && property.GetGetMethod(true) != null : property.CanWrite && property.GetSetMethod(true) != null)
                    return property;
            }
            // Fields are tried only when no property fits, and only public fields are returned,
            // even though the lookup flags include non-public ones.
            var field = type.GetField(name, flags);
            return field != null && field.IsPublic ? field : null;
        }

        static object Convert(object value, Type type)
        {
            // Null, and a value already of the member's type, pass through unchanged.
            if (value == null || type.IsInstanceOfType(value))
                return value;
            if (type == typeof(string))
                return System.Convert.ToString(value, CultureInfo.InvariantCulture);
            // Enum names parse ignoring case, so "left" sets a member named Left.
            if (type.IsEnum)
                return Enum.Parse(type, System.Convert.ToString(value), true);
            // Nullable targets convert to their underlying type, so 5.0 written to an int? becomes
            // 5; the conversion uses the invariant culture.
            return System.Convert.ChangeType(value, Nullable.GetUnderlyingType(type) ?? type, CultureInfo.InvariantCulture);
        }
    }
}
