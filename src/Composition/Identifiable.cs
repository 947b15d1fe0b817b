/*
 * Gives components a Guid Id, which the merge code uses to pair list entries.
 */
using DalleRio.Application.Menu.Components;

namespace DalleRio.Application.Menu.Composition;

public abstract class Identifiable : Componentable
{
    public Guid Id { get; set; }
}
