// Stand-in for Galvinor.Authorization.Contracts.Permission.PermissionsDeclaredEvent (not served by any registry).
namespace Galvinor.Authorization.Contracts.Permission;

public sealed class PermissionsDeclaredEvent
{
    public string DomainName { get; set; } = string.Empty;
    public string Description { get; set; } = string.Empty;
    public List<PermissionDefinition> Permissions { get; set; } = [];
}
