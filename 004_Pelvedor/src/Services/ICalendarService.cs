/*
 * Declares a single Add that takes a PropertyBag record.
 */
using System.Runtime.CompilerServices;

namespace Pelvedor.Services
{
    internal interface ICalendarService
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        void Add(PropertyBag record);
    }
}
