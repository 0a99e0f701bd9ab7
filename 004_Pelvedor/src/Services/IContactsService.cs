/*
 * Declares contact adding through Add overloads for a CMSListContent item, a string, a
 * PropertyBag, a whole CMSList, and lists of strings or PropertyBags.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace Pelvedor.Services
{
    internal interface IContactsService
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        void Add(CMSListContent contact);

        [MethodImpl(MethodImplOptions.NoInlining)]
        void Add(string contact);

        [MethodImpl(MethodImplOptions.NoInlining)]
        void Add(PropertyBag contact);

        [MethodImpl(MethodImplOptions.NoInlining)]
        void Add(CMSList contacts);

        [MethodImpl(MethodImplOptions.NoInlining)]
        void Add(List<string> contacts);

        [MethodImpl(MethodImplOptions.NoInlining)]
        void Add(List<PropertyBag> contacts);

        /// <summary>
        /// This takes vCard text as a string, and Add(string) also takes one string, so only the
        /// method name tells the two apart.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        void AddFromVCard(string vcardData);
    }
}
