/*
 * One tax rate keyed by Id, merged and demerged against the tax with the same Id by TaxData.
 * Percentage and Active go through the name-based helpers, Name goes through
 * TranslationableString, and Id is never changed.
 */
using DalleRio.Application.Menu.Components;
using System;

namespace DalleRio.Application.Menu.Composition
{
    public class Tax : Componentable
    {
        public Guid Id { get; set; }

        public TranslationableString Name { get; set; }

        public decimal? Percentage { get; set; }

        public bool? Active { get; set; }

        /// <summary>
        /// Does nothing when other is null; a missing Name is created before other's Name is merged
        /// in.
        /// </summary>
        internal void Merge(Tax other)
        {
            if (other.IsNull())
            {
                return;
            }

            MergeComponents(other);

            this.OverrideIfNotEqual(other, nameof(Percentage), nameof(Active));
            (Name ??= new TranslationableString()).Merge(other.Name);
        }

        internal Tax Demerge(Tax other)
        {
            if (other.IsNull())
            {
                return this;
            }

            DemergeComponents(other);

            this.SetNullIfEqual(other, nameof(Percentage), nameof(Active));
            Name = Name?.Demerge(other.Name);

            return this.AllNullablePropertiesAreNull() ? null : this;
        }
    }
}
