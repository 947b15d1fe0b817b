/*
 * A data holder for a choice group: its choices, count limits, display order, image, disabled and
 * deleted flags, and time blocks. Every property except Image is set only at initialization.
 */
#nullable disable
using System;
using System.Collections.Generic;
using DalleRio.Application.Menu.Components;
using DalleRio.Application.Menu.Import.Models;

namespace DalleRio.Application.Menu.Flat
{
    public class FlatChoiceGroup
    {
        public string Name { get; init; }
        public string Description { get; init; }
        public int DisplayOrder { get; init; }
        public int MinimalCount { get; init; }
        public int MaximalCount { get; init; }
        public List<FlatChoiceItem> Choices { get; init; }
        public Guid Id { get; init; }
        /// <summary>
        /// Image is the only property with a public setter, so an image can be attached after the
        /// group is built.
        /// </summary>
        public FlatImage Image { get; set; }
        public bool IsDisabled { get; init; }
        public bool IsDeleted { get; init; }
        public List<FlatTimeBlock> TimeBlocks { get; init; }
    }
}
