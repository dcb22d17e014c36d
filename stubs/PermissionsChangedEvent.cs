// Stand-in for Galvinor.Authorization.Contracts.Permission.PermissionsChangedEvent (not served by any registry).
namespace Galvinor.Authorization.Contracts.Permission;

public sealed class PermissionsChangedEvent
{
    public Guid UserId { get; set; }
}
