using Microsoft.Extensions.DependencyInjection;

namespace Galvinor.Permissions.RabbitMq.Declaration;

public static class PermissionDeclarationExtensions
{
    /// <summary>
    /// Публикует декларацию прав домена при старте приложения.
    /// </summary>
    /// <param name="domainName">Уникальный код сервиса.</param>
    /// <param name="description">Описание сервиса для каталога прав.</param>
    /// <param name="assembly">Сборка с константами прав.</param>
    public static IServiceCollection AddPermissionDeclaration(
        this IServiceCollection services,
        string domainName,
        string description,
        System.Reflection.Assembly assembly)
    {
        // Arguments are checked at registration, so bad values fail while the service is being
        // configured rather than inside the hosted service.
        ArgumentException.ThrowIfNullOrWhiteSpace(domainName);
        ArgumentException.ThrowIfNullOrWhiteSpace(description);
        ArgumentNullException.ThrowIfNull(assembly);

        // Values are stored through the options system; the hosted service reads them later via
        // IOptions.
        services.Configure<PermissionDeclarationOptions>(o =>
        {
            o.DomainName = domainName;
            o.Description = description;
            o.Assembly = assembly;
        });

        // One publishing background service is added per call.
        services.AddHostedService<PermissionDeclarationHostedService>();

        return services;
    }
}
