using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Runtime.CompilerServices;
using Pelvedor.DataModel;

namespace Pelvedor.Services
{
    /// <summary>
    /// Resolves CMS lists, their data tables, foreign keys and virtual fields, with one current
    /// content item as context.
    /// </summary>
    internal interface ICMSDataService
    {
        /// <summary>
        /// Gets the current cms list content item. This item is the one that is used to resolve virtual fields via
        /// the <seealso cref="ICMSDataService"/> of a <see cref="CMSList{T}"/>. <c>NULL</c> if not in an appropriate context.
        /// </summary>
        /// <value>The currently selected <see cref="CMSListContent"/> item.</value>
        CMSListContent CurrentCMSListContentItem { [MethodImpl(MethodImplOptions.NoInlining)] get; }

        /// <summary>
        /// Returns the list items that the foreign key points to, starting from currentItem.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        List<CMSListContent> EvaluateForeignKey(AMForeignKey foreignKey, CMSListContent currentItem);

        [MethodImpl(MethodImplOptions.NoInlining)]
        List<AMDataField> GetDataFieldsForCMSList<T>(CMSList<T> instance) where T : AMObject;

        [MethodImpl(MethodImplOptions.NoInlining)]
        AMDataTable GetDataTableForCMSList<T>(CMSList<T> instance) where T : AMObject;

        /// <summary>
        /// The method name keeps its spelling as written. Virtual fields are resolved against the
        /// given content item.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        object GetValueForVitualField(string virtualFieldName, CMSListContent contentItem);

        /// <summary>
        /// Takes an object rather than a CMSList. The bool reports whether loading succeeded.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        bool LoadCMSListFromFile(object cmsList);

        /// <summary>
        /// Each resolve method has a non-generic and a generic overload, so it works for both list
        /// forms.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        ReadOnlyCollection<AMForeignKey> ResolveExternalRelatedCmsLists(CMSList instance);

        [MethodImpl(MethodImplOptions.NoInlining)]
        ReadOnlyCollection<AMForeignKey> ResolveExternalRelatedCmsLists<TContentItem>(CMSList<TContentItem> instance)
            where TContentItem : AMObject;

        [MethodImpl(MethodImplOptions.NoInlining)]
        ReadOnlyCollection<AMForeignKey> ResolveRelatedCmsLists(CMSList instance);

        [MethodImpl(MethodImplOptions.NoInlining)]
        ReadOnlyCollection<AMForeignKey> ResolveRelatedCmsLists<TContentItem>(CMSList<TContentItem> instance)
            where TContentItem : AMObject;

        [MethodImpl(MethodImplOptions.NoInlining)]
        void SaveCMSListToFile(CMSList cmsList);

        /// <summary>
        /// Keeps the list (by its id) and saves it to its file.
        /// </summary>
        void SaveCMSList(CMSList cmsList);

        /// <summary>
        /// The kept instance of the id; null when none is kept.
        /// </summary>
        T GetInstance<T>(System.Guid id) where T : class;

        /// <summary>
        /// Sets the item returned by CurrentCMSListContentItem. Clear it when leaving the list
        /// context so the property reads null again.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        void SetCurrentCMSListContentItem(CMSListContent newCMSListContentItem);
    }
}
