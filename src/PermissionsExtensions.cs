using MassTransit;

namespace Galvinor.Permissions.RabbitMq;

public static class PermissionsExtensions
{
    /// <summary>
    /// Registers the consumers for changed- and added-permission events with the bus configurator.
    /// </summary>
    public static void AddPermissionsCacheUpdater(this IBusRegistrationConfigurator configurator)
    {
        configurator.AddConsumer<PermissionsChangedConsumer>();
        configurator.AddConsumer<PermissionsAddedConsumer>();
    }
}
