/*
 * Checks that the permissions cache updater passes the UserId from both PermissionsChangedEvent
 * and PermissionsAddedEvent to ICacheInvalidator. A recording invalidator keeps the ids in a
 * ConcurrentBag, so adds from different consumer threads are safe. The ids are compared sorted
 * because the two consumptions can finish in either order.
 */
using System.Collections.Concurrent;
using Galvinor.Authorization.Contracts.Permission;
using MassTransit;
using MassTransit.Testing;
using Microsoft.Extensions.DependencyInjection;

namespace Galvinor.Permissions.RabbitMq.Tests;

public class PermissionsCacheUpdaterTests
{
    private sealed class RecordingCacheInvalidator : ICacheInvalidator
    {
        public ConcurrentBag<Guid> UserIds { get; } = [];

        public void InvalidateCache(Guid userId) => UserIds.Add(userId);
    }

    [Fact]
    public async Task Changed_and_added_events_invalidate_the_cache_for_their_user()
    {
        var invalidator = new RecordingCacheInvalidator();
        await using var provider = new ServiceCollection()
            .AddSingleton<ICacheInvalidator>(invalidator)
            .AddMassTransitTestHarness(x => x.AddPermissionsCacheUpdater())
            .BuildServiceProvider(true);
        var harness = provider.GetRequiredService<ITestHarness>();
        await harness.Start();
        var changed = Guid.NewGuid();
        var added = Guid.NewGuid();

        await harness.Bus.Publish(new PermissionsChangedEvent { UserId = changed });
        await harness.Bus.Publish(new PermissionsAddedEvent { UserId = added });

        // Waiting on both consumptions before reading the bag keeps the assertion from running
        // ahead of the consumers.
        Assert.True(await harness.Consumed.Any<PermissionsChangedEvent>());
        Assert.True(await harness.Consumed.Any<PermissionsAddedEvent>());
        Assert.Equal(new[] { added, changed }.Order(), invalidator.UserIds.Order());
    }
}
