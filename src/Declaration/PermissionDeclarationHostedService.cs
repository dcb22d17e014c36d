/*
 * Background service that waits until the host reports it has started, then publishes a single
 * PermissionsDeclaredEvent with the configured domain name, description and all permissions
 * collected from the configured assembly. Collect runs before the wait and outside the try, so
 * catalog errors escape ExecuteAsync instead of being logged.
 */
using Galvinor.Authorization.Contracts.Permission;
using MassTransit;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;

namespace Galvinor.Permissions.RabbitMq.Declaration;

internal sealed class PermissionDeclarationHostedService : BackgroundService
{
    private readonly IOptions<PermissionDeclarationOptions> _options;
    private readonly IBus _bus;
    private readonly IHostApplicationLifetime _lifetime;
    private readonly ILogger<PermissionDeclarationHostedService> _logger;

    public PermissionDeclarationHostedService(
        IOptions<PermissionDeclarationOptions> options,
        IBus bus,
        IHostApplicationLifetime lifetime,
        ILogger<PermissionDeclarationHostedService> logger)
    {
        _options = options;
        _bus = bus;
        _lifetime = lifetime;
        _logger = logger;
    }

    protected override async Task ExecuteAsync(CancellationToken ct)
    {
        var options = _options.Value;
        var permissions = PermissionCatalog.Collect(options.Assembly);

        // If shutdown begins before startup completes, WaitAsync throws OperationCanceledException
        // here, outside the try, and nothing is published.
        await WaitForApplicationStarted(ct);

        try
        {
            await _bus.Publish(new PermissionsDeclaredEvent
            {
                DomainName = options.DomainName,
                Description = options.Description,
                Permissions = [.. permissions]
            }, ct);

            _logger.LogInformation("Задекларировано {Count} прав для {Domain}", permissions.Count, options.DomainName);
            Console.WriteLine($"Задекларировано {permissions.Count} прав для {options.DomainName}");
        }
        catch (OperationCanceledException) when (ct.IsCancellationRequested)
        {
        }
        catch (Exception ex)
        {
            // Other publish failures are only logged and swallowed, so the declaration is not
            // published again during this run.
            _logger.LogError(ex, "Не удалось опубликовать декларацию прав для {Domain}", options.DomainName);
        }
    }

    private Task WaitForApplicationStarted(CancellationToken ct)
    {
        // ApplicationStarted is a token that is cancelled when startup completes, so an
        // already-cancelled token means no wait is needed.
        if (_lifetime.ApplicationStarted.IsCancellationRequested) return Task.CompletedTask;

        // RunContinuationsAsynchronously keeps the publish from running inline inside the
        // ApplicationStarted callback.
        var tcs = new TaskCompletionSource(TaskCreationOptions.RunContinuationsAsynchronously);
        _lifetime.ApplicationStarted.Register(() => tcs.TrySetResult());
        return tcs.Task.WaitAsync(ct);
    }
}
