/*
 * Wraps the time-block list and combines it with another such object by matching blocks on Id.
 * Matched blocks are merged and unmatched ones appended by reference. On demerge, each own block
 * is reduced against its match. There are no scalar settings, so only the components and the list
 * are involved.
 */
using DalleRio.Application.Menu.Components;
using System.Collections.Generic;
using System.Linq;

namespace DalleRio.Application.Menu.Composition
{
    public class TimeBlockData : Componentable
    {
        public List<TimeBlock> TimeBlocks { get; set; }

        internal void Merge(TimeBlockData other)
        {
            if (other.IsNull())
            {
                return;
            }

            MergeComponents(other);

            foreach (var otherTimeBlock in other.TimeBlocks.NullAsEnumerable())
            {
                var timeBlock = TimeBlocks.NullAsEnumerable().FirstOrDefault(i => i.Id == otherTimeBlock.Id);

                if (timeBlock.IsNull())
                {
                    (TimeBlocks ??= new List<TimeBlock>()).Add(otherTimeBlock);
                }
                else
                {
                    timeBlock.Merge(otherTimeBlock);
                }
            }
        }

        internal TimeBlockData Demerge(TimeBlockData other)
        {
            if (other.IsNull())
            {
                // Unlike the sibling Demerge methods, a null other still collapses to null when
                // AllNullablePropertiesAreNull reports nothing set, so an empty TimeBlockData is
                // dropped even when the other side has none.
                return this.AllNullablePropertiesAreNull() ? null : this;
            }

            DemergeComponents(other);

            // Blocks that exist only in other are ignored; the mapped results go through
            // CleanMergedList.
            TimeBlocks = TimeBlocks.NullAsEnumerable().Select(i => i.Demerge(other.TimeBlocks.NullAsEnumerable().FirstOrDefault(x => x.Id == i.Id))).CleanMergedList();
            
            return this.AllNullablePropertiesAreNull() ? null : this;
        }
    }
}
