/*
 * Holds the tax list and the default tax id, and combines them with another such object by
 * matching taxes on Id. Matched taxes are merged and unmatched ones appended. On demerge, each own
 * tax is reduced against its match.
 */
using DalleRio.Application.Menu.Components;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DalleRio.Application.Menu.Composition
{
    public class TaxData : Componentable
    {
        public Guid? DefaultTaxId { get; set; }

        public List<Tax> Taxes { get; set; }

        internal void Merge(TaxData other)
        {
            if (other.IsNull())
            {
                return;
            }

            MergeComponents(other);

            this.OverrideIfNotEqual(other, nameof(DefaultTaxId));

            // Unmatched taxes are appended by reference; the list is created only when a tax has
            // to be added.
            foreach (var otherTax in other.Taxes.NullAsEnumerable())
            {
                var tax = Taxes.NullAsEnumerable().FirstOrDefault(i => i.Id == otherTax.Id);
            
                if (tax.IsNull())
                {
                    (Taxes ??= new List<Tax>()).Add(otherTax);
                }
                else
                {
                    tax.Merge(otherTax);
                }
            }
        }

        internal TaxData Demerge(TaxData other)
        {
            if (other.IsNull())
            {
                return this;
            }

            DemergeComponents(other);

            this.SetNullIfEqual(other, nameof(DefaultTaxId));
            // Taxes that exist only in other are not carried over; the mapped results go through
            // CleanMergedList.
            Taxes = Taxes.NullAsEnumerable().Select(i => i.Demerge(other.Taxes.NullAsEnumerable().FirstOrDefault(x => x.Id == i.Id))).CleanMergedList();

            return this.AllNullablePropertiesAreNull() ? null : this;
        }
    }
}
