/*
 * Builds and runs a host for the orders service. It registers a console cache invalidator and a
 * MassTransit bus on RabbitMQ with the permissions cache updater attached. It also registers a
 * permission declaration for the "orders" domain, built from the attributed constants of this
 * assembly. The host then runs until it is stopped.
 */
using Galvinor.Permissions.Abstractions;
using Galvinor.Permissions.RabbitMq;
using Galvinor.Permissions.RabbitMq.Declaration;
using MassTransit;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;

var builder = Host.CreateApplicationBuilder(args);

builder.Services.AddSingleton<ICacheInvalidator, ConsoleCacheInvalidator>();
builder.Services.AddMassTransit(x =>
{
    x.AddPermissionsCacheUpdater();
    x.UsingRabbitMq((context, cfg) =>
    {
        // Falls back to localhost when the RabbitMq:Host setting is absent.
        cfg.Host(builder.Configuration["RabbitMq:Host"] ?? "localhost");
        cfg.ConfigureEndpoints(context);
    });
});
builder.Services.AddPermissionDeclaration("orders", "Сервис заказов", typeof(OrderPermissions).Assembly);

builder.Build().Run();

[PermissionGroup("Заказы")]
public static class OrderPermissions
{
    [Permission("Просмотр заказов")]
    public const string Read = "orders.read";

    [Permission("Редактирование позиций заказа")]
    public const string ItemEdit = "orders.item_edit";
}

/// <summary>
/// Часть сервиса-хоста: настоящий сервис передаёт свою реализацию.
/// </summary>
public sealed class ConsoleCacheInvalidator : ICacheInvalidator
{
    /// <summary>
    /// Only prints the user id; the host service supplies the real cache reset.
    /// </summary>
    public void InvalidateCache(Guid userId) => Console.WriteLine($"Сброшен кеш прав пользователя {userId}");
}
