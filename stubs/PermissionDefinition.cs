// Stand-in for Galvinor.Authorization.Contracts.Permission.PermissionDefinition (not served by any registry).
namespace Galvinor.Authorization.Contracts.Permission;

public sealed class PermissionDefinition
{
    public string Code { get; set; } = string.Empty;
    public string DisplayName { get; set; } = string.Empty;
    public string GroupName { get; set; } = string.Empty;
}
