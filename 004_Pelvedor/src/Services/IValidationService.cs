/*
 * Declares input checks that return a bool: null, null-or-whitespace and e-mail tests on values,
 * and IsValid for an input control or a WSInputParameter.
 */
using System.Runtime.CompilerServices;
using Pelvedor.DataModel;

namespace Pelvedor.Services
{
    internal interface IValidationService
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        bool IsNotNull(object input);

        /// <summary>
        /// C# picks this overload over IsNotNull(object) whenever the argument's static type is
        /// string.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        bool IsNotNull(string input);

        [MethodImpl(MethodImplOptions.NoInlining)]
        bool IsNotNullOrWhitespaces(string input);

        [MethodImpl(MethodImplOptions.NoInlining)]
        bool IsValidEmail(string input);

        [MethodImpl(MethodImplOptions.NoInlining)]
        bool IsValid(IInputControl inputControl);

        [MethodImpl(MethodImplOptions.NoInlining)]
        bool IsValid(WSInputParameter inputParameter);
    }
}
