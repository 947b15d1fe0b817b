/*
 * One named time window keyed by Id, merged and demerged against the block with the same Id by
 * TimeBlockData, plus a FluentValidation validator. StartTime and EndTime go through the
 * name-based helpers, and Name goes through TranslationableString.
 */
using DalleRio.Application.Menu.Components;
using FluentValidation;
using System;

namespace DalleRio.Application.Menu.Composition
{
    public class TimeBlock : Componentable
    {
        public Guid Id { get; set; }

        public TranslationableString Name { get; set; }

        public TimeSpan? StartTime { get; set; }

        public TimeSpan? EndTime { get; set; }

        /// <summary>
        /// Merges components first, then the times, then Name, which is created when missing.
        /// </summary>
        internal void Merge(TimeBlock other)
        {
            if (other.IsNull())
            {
                return;
            }

            MergeComponents(other);
            
            this.OverrideIfNotEqual(other, nameof(StartTime), nameof(EndTime));
            (Name ??= new TranslationableString()).Merge(other.Name);
        }

        internal TimeBlock Demerge(TimeBlock other)
        {
            if (other.IsNull())
            {
                return this;
            }

            DemergeComponents(other);
            
            this.SetNullIfEqual(other, nameof(StartTime), nameof(EndTime));
            Name = Name?.Demerge(other.Name);

            return this.AllNullablePropertiesAreNull() ? null : this;
        }

        /// <summary>
        /// Requires Name, StartTime and EndTime to be set. It is a separate check that neither
        /// Merge nor Demerge runs.
        /// </summary>
        public class Validator : AbstractValidator<TimeBlock>
        {
            public Validator()
            {
                RuleFor(x => x.Name).NotEmpty().NotNull();
                RuleFor(x => x.StartTime).NotEmpty().NotNull();
                RuleFor(x => x.EndTime).NotEmpty().NotNull();
            }
        }
    }
}
