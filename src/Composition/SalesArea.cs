/*
 * One sales area keyed by Id, merged and demerged against the area with the same Id by
 * SalesAreaData. Id itself is never changed; TaxId, SalesAreaType and IsSystem go through the
 * name-based helpers, and Name goes through TranslationableString's own Merge and Demerge.
 */
using DalleRio.Application.Menu.Components;
using System;

namespace DalleRio.Application.Menu.Composition
{
    public class SalesArea : Componentable
    {
        public Guid Id { get; set; }

        public TranslationableString Name { get; set; }

        public Guid? TaxId { get; set; }

        public SalesAreaTypes? SalesAreaType { get; set; }

        public bool? IsSystem { get; set; }

        /// <summary>
        /// Does nothing when other is null; a missing Name is created before other's Name is merged
        /// in.
        /// </summary>
        internal void Merge(SalesArea other)
        {
            if (other.IsNull())
            {
                return;
            }

            MergeComponents(other);

            this.OverrideIfNotEqual(other, nameof(TaxId), nameof(SalesAreaType), nameof(IsSystem));
            (Name ??= new TranslationableString()).Merge(other.Name);
        }

        internal SalesArea Demerge(SalesArea other)
        {
            if (other.IsNull())
            {
                return this;
            }

            DemergeComponents(other);

            this.SetNullIfEqual(other, nameof(TaxId), nameof(SalesAreaType), nameof(IsSystem));
            // If Name.Demerge returns null, Name is cleared, which counts toward the null check
            // below.
            Name = Name?.Demerge(other.Name);

            return this.AllNullablePropertiesAreNull() ? null : this;
        }
    }
}
