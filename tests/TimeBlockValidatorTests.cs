/*
 * Checks that the time block validator accepts a block with name, start and end, and rejects it
 * when the end or the name is missing.
 */
using DalleRio.Application.Menu.Composition;
using static DalleRio.Application.Menu.Tests.MenuBuilder;

namespace DalleRio.Application.Menu.Tests;

public class TimeBlockValidatorTests
{
    [Fact]
    public void TimeBlock_validator_passes_a_complete_block_and_fails_one_without_name_or_end()
    {
        var validator = new TimeBlock.Validator();
        var block = new TimeBlock { Id = Guid.NewGuid(), Name = Text("Lunch"), StartTime = TimeSpan.FromHours(11), EndTime = TimeSpan.FromHours(14) };
        Assert.True(validator.Validate(block).IsValid);

        block.EndTime = null;
        Assert.False(validator.Validate(block).IsValid);
        // The end is restored before the name is cleared, so each failing case lacks exactly one
        // field.
        block.EndTime = TimeSpan.FromHours(14);
        block.Name = null!;
        Assert.False(validator.Validate(block).IsValid);
    }
}
