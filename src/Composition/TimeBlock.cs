using DalleRio.Application.Menu.Components;
using FluentValidation;
using System;

namespace DalleRio.Application.Menu.Composition
{
    /// <summary>
    /// A named time range, matched across menus by Id.
    /// </summary>
    public class TimeBlock : Componentable
    {
        public Guid Id { get; set; }

        public TranslationableString Name { get; set; }

        public TimeSpan? StartTime { get; set; }

        public TimeSpan? EndTime { get; set; }

        internal void Merge(TimeBlock other)
        {
            if (other.IsNull())
            {
                return;
            }

            MergeComponents(other);
            
            // Name is included in the override, so the later Merge call runs on the assigned
            // value.
            this.OverrideIfNotEqual(other, nameof(Name), nameof(StartTime), nameof(EndTime));
            (Name ??= new TranslationableString()).Merge(other.Name);
        }

        internal TimeBlock Demerge(TimeBlock other)
        {
            if (other.IsNull())
            {
                return this;
            }

            DemergeComponents(other);
            
            Name = Name?.Demerge(other.Name);
            // StartTime and EndTime are copied from other even when they are null.
            StartTime = other.StartTime;
            EndTime = other.EndTime;

            return this.AllNullablePropertiesAreNull() ? null : this;
        }

        /// <summary>
        /// Name, start and end time are all required.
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
