/*
 * Settings read by the declaration hosted service; Assembly stays null unless configured, which
 * Collect rejects.
 */
using System.Reflection;

namespace Galvinor.Permissions.RabbitMq.Declaration;

public sealed class PermissionDeclarationOptions
{
    public string DomainName { get; set; } = string.Empty;
    public string Description { get; set; } = string.Empty;
    public Assembly Assembly { get; set; } = null!;
}
