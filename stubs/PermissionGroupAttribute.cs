// Stand-in for Galvinor.Permissions.Abstractions.PermissionGroupAttribute (not served by any registry).
namespace Galvinor.Permissions.Abstractions;

[AttributeUsage(AttributeTargets.Class)]
public sealed class PermissionGroupAttribute : Attribute
{
    public PermissionGroupAttribute(string displayName)
    {
        DisplayName = displayName;
    }

    public string DisplayName { get; }
}
