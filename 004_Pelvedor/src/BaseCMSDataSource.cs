/*
 * Turns a CMS list into the row structure of a data list widget. Update takes the data object from
 * the application item's first DataListDataSource when none is set yet. It then always rebuilds
 * Content through CheckDataObjectForUpdate. That rebuild filters the template contents by their
 * visibility rules, clears Content and adds one row per CMS data item. For each template, a row
 * holds a cloned template entry followed by clones of the matching child templates of that item.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Pelvedor.Widgets.DataList;

namespace Pelvedor
{
    internal class BaseCMSDataSource : DLDataContainer
    {
        #region Constructors =========================================================================================
        /// <summary>
        /// The item's Id is what the visibility filter compares against, and its Content supplies
        /// the data source when Update finds no data object.
        /// </summary>
        public BaseCMSDataSource(ApplicationItem item, Guid? dataTableId = null, bool autoOrderData = true)
        {
            this.applicationItem = item;
            this.autoOrderData = autoOrderData;
        }
        #endregion

        #region Private members ======================================================================================
        ApplicationItem applicationItem;
        bool autoOrderData;
        #endregion

        #region Public properties ====================================================================================

        /// <summary>
        /// Only the setter is overridden, so reads still go through the base getter; assignment is
        /// passed on to the base unchanged.
        /// </summary>
        public override object DataObject
        {
            set
            {
                base.DataObject = value;
            }
        }
        #endregion

        #region Public methods =======================================================================================

        /// <summary>
        /// A template is dropped when a CMSContentVisibility bound to this item says
        /// OnlyWithDataItem while Content has no rows, or OnlyWithoutDataItem while it has rows.
        /// Content is cleared only after this filter, so the check sees the row count left by the
        /// previous rebuild. With 0 rows from before, OnlyWithoutDataItem templates stay and
        /// OnlyWithDataItem ones go.
        /// </summary>
        private void CheckDataObjectForUpdate()
        {
            // We know the DataObject has been updated, so we can rebuild our state
            // from the typed DataObject ...

            int currentOrdering = 0;

            // Build an ordered list of
            var templateContents = new List<DLContent>();

            // Loop over every content of the DataList instance
            foreach (var parentContent in
                from parentContent in templateContents
                from contentVisibility in parentContent.Content.AutomationCommand.OfType<CMSContentVisibility>().Cast<CMSContentVisibility>()
                where contentVisibility.DataListElement.Id == this.applicationItem.Id
                where (contentVisibility.GlobalVisibility == VisibilityMode.OnlyWithDataItem && this.Content.Count == 0)
                    || (contentVisibility.GlobalVisibility == VisibilityMode.OnlyWithoutDataItem && this.Content.Count > 0)
                where parentContent != null
                select parentContent)
            {
                templateContents.Remove(parentContent);
            }

            // The cast throws InvalidCastException when DataObject is not a CMSListContent, and a
            // null DataObject throws NullReferenceException here when Content is read.
            IEnumerable<CMSContent> data = ((CMSListContent)this.DataObject).Content;

            // Clearing here, after the filter has read the old row count and before the loop,
            // makes each rebuild start from an empty Content.
            this.Content.Clear();

            // Loop over every DataItem of the CMSList
            foreach (var cmsContent in data)
            {
                // One row per CMS data item is added to Content, which is emptied before this loop.
                var content = new List<List<DLContent>>();
                // The row is added before it is filled, so every CMS item gets a row even when no
                // template yields entries for it.
                this.Content.Add(content);

                // Loop over every content of the current CMSContent
                foreach (var contentCopy in from dlContent in templateContents where dlContent != null select dlContent.Content.CloneWithoutResolve() into contentCopy select contentCopy)
                {
                    // Each template gets its own list inside the row: first the cloned template
                    // itself, with Index 0 and the whole CMS item as Data, then one entry per
                    // matching child.
                    var newDLContent = new List<DLContent>();
                    content.Add(newDLContent);
                    newDLContent.Add(new DLContent
                        {
                            ITF = currentOrdering,
                            Content = contentCopy,
                            DataContainer = this,
                            Data = cmsContent,
                            Type = contentCopy.ITF.ContentType,
                            Index = 0,
                        });

                    // Loop over every content of the current CMSContent
                    for (int i = 0; i < cmsContent.Content.Count; ++i)
                    {
                        var parentContent = cmsContent.Content[i];
                        // Only the first child template whose content type equals the template's
                        // is taken, and a child with no match adds nothing. Index records i, the
                        // child's position in the CMS item, so a match in the third child gives
                        // Index 2.
                        var template = parentContent.Content.FirstOrDefault(c => c.Template.ITF.ContentType == contentCopy.ITF.ContentType);

                        if (template != null)
                        {
                            newDLContent.Add(new DLContent
                                {
                                    ITF = currentOrdering,
                                    Content = template.CloneWithoutResolve(),
                                    DataContainer = this,
                                    Data = parentContent,
                                    Type = template.ITF.ContentType,
                                    Index = i,
                                });
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Both branches end in the same rebuild; they differ only in the one-time assignment of
        /// the data object.
        /// </summary>
        public override void Update(bool forceRefresh = false)
        {
            // If the DataObject has not been set loaded yet ...
            if (this.DataObject == null)
            {
                // Takes the Source of the first DataListDataSource in the item's content. Later
                // calls find DataObject set and keep using that object.
                this.DataObject = applicationItem.Content.OfType<DataListDataSource>().FirstOrDefault()?.Source;
                this.CheckDataObjectForUpdate();
            }
            else
            {
                this.CheckDataObjectForUpdate();
            }
        }

        public override bool CanRefresh => true;
        #endregion
    }
}
