using MassTransit;

namespace Galvinor.Permissions.RabbitMq;

public static class PermissionsExtensions
{
    /// <summary>
    /// Registers only the consumer for changed-permission events with the bus configurator.
    /// </summary>
    public static void AddPermissionsCacheUpdater(this IBusRegistrationConfigurator configurator)
    {
        configurator.AddConsumer<PermissionsChangedConsumer>();
    }
}
