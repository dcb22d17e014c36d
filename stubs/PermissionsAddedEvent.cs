// Stand-in for Galvinor.Authorization.Contracts.Permission.PermissionsAddedEvent (not served by any registry).
namespace Galvinor.Authorization.Contracts.Permission;

public sealed class PermissionsAddedEvent
{
    public Guid UserId { get; set; }
}
