// Stand-in for Galvinor.Permissions.Abstractions.PermissionAttribute (not served by any registry).
namespace Galvinor.Permissions.Abstractions;

[AttributeUsage(AttributeTargets.Field)]
public sealed class PermissionAttribute : Attribute
{
    public PermissionAttribute(string displayName)
    {
        DisplayName = displayName;
    }

    public string DisplayName { get; }
}
