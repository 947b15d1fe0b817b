/*
 * Groups flattened menus under one collection identity with product line, version, name and master
 * data, and carries a single-slot lock that callers take and release around shared work.
 */
using System.Collections.Concurrent;
using System.Text.Json.Serialization;
using DalleRio.Application.Menu.Composition;
using DalleRio.Application.Menu.Flat;

namespace DalleRio.Application.Menu.Engine;

public class MenuCollection
{
    /// <summary>
    /// Initial and maximum count of one lets only one holder at a time; each wait must be paired
    /// with one release, and releasing past one throws SemaphoreFullException.
    /// </summary>
    private readonly SemaphoreSlim _semaphore = new(1, 1);

    public Guid Id { get; init; }

    public Guid ProductLineId { get; init; }

    public Guid VersionId { get; init; }

    public string Name { get; init; } = null!;

    public MenuMasterData MasterData { get; init; } = null!;

    /// <summary>
    /// Concurrent dictionary of all menus for all sales areas in every sales channel.
    /// </summary>
    [JsonIgnore]
    public readonly ConcurrentDictionary<string, FlatMenu> Menus = new();

    /// <summary>
    /// Waits with no timeout or cancellation token, so an unreleased slot blocks later callers
    /// indefinitely.
    /// </summary>
    public async Task WaitSemaphoreAsync() => await _semaphore.WaitAsync();
    public void ReleaseSemaphore() => _semaphore.Release();
}
