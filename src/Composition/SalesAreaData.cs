/*
 * Holds the sales-area list and its defaults, and combines them with another such object by
 * matching areas on Id. Merge updates matched areas and appends unmatched ones. Demerge reduces
 * each of its own areas against the match and passes the results to CleanMergedList.
 */
using DalleRio.Application.Menu.Components;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DalleRio.Application.Menu.Composition
{
    public class SalesAreaData : Componentable
    {
        public bool? UseCustomSalesAreas { get; set; }

        public Guid? DefaultSalesAreaId { get; set; }

        public List<SalesArea> SalesAreas { get; set; }

        internal void Merge(SalesAreaData other)
        {
            if (other.IsNull())
            {
                return;
            }

            MergeComponents(other);

            this.OverrideIfNotEqual(other, nameof(UseCustomSalesAreas), nameof(DefaultSalesAreaId));

            // Areas from other with no matching Id are added as the same object, not a copy, so
            // this list and other share that instance afterwards. For example, this [A] merged
            // with other [A', B] merges A' into A and appends B.
            foreach (var otherSalesArea in other.SalesAreas.NullAsEnumerable())
            {
                var salesArea = SalesAreas.NullAsEnumerable().FirstOrDefault(i => i.Id == otherSalesArea.Id);

                if (salesArea.IsNull())
                {
                    (SalesAreas ??= new List<SalesArea>()).Add(otherSalesArea);
                }
                else
                {
                    salesArea.Merge(otherSalesArea);
                }
            }
        }

        internal SalesAreaData Demerge(SalesAreaData other)
        {
            if (other.IsNull())
            {
                return this;
            }

            DemergeComponents(other);

            this.SetNullIfEqual(other, nameof(UseCustomSalesAreas), nameof(DefaultSalesAreaId));
            // Areas that exist only in other are ignored. An own area with no match receives null,
            // and its Demerge then returns it unchanged.
            SalesAreas = SalesAreas.NullAsEnumerable().Select(i => i.Demerge(other.SalesAreas.NullAsEnumerable().FirstOrDefault(x => x.Id == i.Id))).CleanMergedList();

            return this.AllNullablePropertiesAreNull() ? null : this;
        }
    }
}
