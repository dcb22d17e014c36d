/*
 * Handles each PermissionsChangedEvent exactly like the added-event consumer: the message's UserId
 * goes to ICacheInvalidator.InvalidateCache, and the rest of the event is ignored.
 */
using Galvinor.Authorization.Contracts.Permission;
using MassTransit;

namespace Galvinor.Permissions.RabbitMq;

/// <summary>
/// Получает события PermissionsChangedEvent и обновляет кеш контроллера авторизации.
/// </summary>
public class PermissionsChangedConsumer : IConsumer<PermissionsChangedEvent>
{
    private readonly ICacheInvalidator _cacheInvalidator;

    public PermissionsChangedConsumer(
        ICacheInvalidator cacheInvalidator)
    {
        _cacheInvalidator = cacheInvalidator;
    }

    public async Task Consume(ConsumeContext<PermissionsChangedEvent> context)
    {
        _cacheInvalidator.InvalidateCache(context.Message.UserId);
    }
}
