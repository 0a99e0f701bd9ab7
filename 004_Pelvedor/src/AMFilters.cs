using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections.Concurrent;
using Newtonsoft.Json.Linq;
using System.Runtime.CompilerServices;

using Pelvedor.DataModel;

namespace Pelvedor
{
    /// <summary>
    /// Negates the result of another filter.
    /// </summary>
    internal class AMNotFilter : IAMFilter
    {
        IAMFilter filter;

        public AMNotFilter(IAMFilter filter)
        {
            this.filter = filter;
        }

        /// <summary>
        /// The inner filter is read on every call, so changes to it show through.
        /// </summary>
        public Func<CMSListContent, bool> Function
        {
            get
            {
                return item => !filter.Function(item);
            }
        }

        public CMSList ListDefinition
        {
            get { return filter.ListDefinition; }
        }

        public bool IsEmpty
        {
            get { return filter.IsEmpty; }
        }

        public string FilterOn
        {
            get { return filter.FilterOn; }
        }

        public string FilterValue
        {
            get { return filter.FilterValue; }
        }

        public object Item
        {
            get { return filter.Item; }
        }

        public ApplicationItem Appitem
        {
            get { return filter.Appitem; }
        }

        public string ClaimType
        {
            get { return filter.ClaimType; }
        }
    }

    /// <summary>
    /// Helper class to retreive filtered list elements, respectively only filters. Values can be changed during runtime.
    /// </summary>
    internal class AMRelationFilter : IAMFilter
    {
        /// <summary>
        /// Ids of foreign rows that passed foreignFilter, built when the filter is constructed or its foreign filter is set.
        /// </summary>
        HashSet<string> filterValues;

        public CMSList DataTable
        {
            get
            {
                return this.relation.List.OwnDataConnector.DataSource;
            }
        }

        Pelvedor.DataModel.AMForeignKey relation;
        public Pelvedor.DataModel.AMForeignKey Relation
        {
            get
            {
                return relation;
            }
        }

        IAMFilter foreignFilter;

        public IAMFilter ForeignFilter
        {
            set
            {
                this.foreignFilter = value;
                UpdateHashSet();
            }
        }
        
        string lastFilterString;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public AMRelationFilter(Pelvedor.DataModel.AMForeignKey relation, IAMFilter foreignFilter)
        {
            this.relation = relation;
            // Setting ForeignFilter later calls UpdateHashSet, so the ids are rebuilt then.
            this.foreignFilter = foreignFilter;    

            UpdateHashSet();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void UpdateHashSet()
        {
            // An empty source triggers a load of the list data before ids are collected.
            var orderedContent = this.foreignFilter.ListDefinition.GetDataSource();
            if (orderedContent.Count() == 0) {
                var parentPage = this.foreignFilter.ListDefinition.ParentPage;
                parentPage.ApplicationItem.LoadListData(this.foreignFilter.ListDefinition);
            }

            // Rows come from the foreign list's data source and are tested with the foreign
            // filter; the ordering is lost once the ids go into a HashSet.
            var filtered = this.foreignFilter.ListDefinition.GetDataSource().Where(this.foreignFilter.Function);
            var ids = from listItem in filtered
                orderby listItem.Id descending
                select listItem.Id.ToString();
            filterValues = new HashSet<string>(ids.ToList());
        }

        Func<CMSListContent, bool> IAMFilter.Function
        {
            get
            {
                // A row passes when the id it holds in the relation field is one of the collected
                // ids.
                return item => filterValues.Contains(item.GetIdFromRelation(this.Relation.Field));
            }
        }

        public CMSList ListDefinition
        {
            get { return this.Relation.List; }
        }

        bool IAMFilter.IsEmpty
        {
            get
            {
                // Empty means the foreign data source has no condition, whatever ids were
                // collected.
                return String.IsNullOrEmpty(foreignFilter.ListDefinition.GetDataSource().Condition);
            }
        }

        string IAMFilter.FilterOn
        {
            get { return null; }
        }

        string IAMFilter.FilterValue
        {
            get { return null; }
        }

        object IAMFilter.Item
        {
            get { return null; }
        }

        ApplicationItem IAMFilter.Appitem
        {
            get { return null; }
        }

        string IAMFilter.ClaimType
        {
            get { return null; }
        }
    }
}
