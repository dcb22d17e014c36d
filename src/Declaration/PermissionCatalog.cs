/*
 * Scans an assembly for types marked with PermissionGroupAttribute and turns every public const
 * string field in them into a PermissionDefinition, taking display names from the field's
 * PermissionAttribute and the type's group attribute. A field without [Permission], a code that
 * fails the format check, or a code repeated anywhere in the assembly throws
 * InvalidOperationException.
 */
using System.Reflection;
using System.Text.RegularExpressions;
using Galvinor.Authorization.Contracts.Permission;
using Galvinor.Permissions.Abstractions;

namespace Galvinor.Permissions.RabbitMq.Declaration;

public static class PermissionCatalog
{
    /// <summary>
    /// Codes need at least two dot-separated segments, each starting with a lowercase letter:
    /// "orders.read" matches, while "orders" and "Orders.read" do not.
    /// </summary>
    private static readonly Regex CodeFormat = new("^[a-z][a-z0-9_]*(\\.[a-z][a-z0-9_]*)+$", RegexOptions.Compiled);

    public static IReadOnlyList<PermissionDefinition> Collect(Assembly assembly)
    {
        ArgumentNullException.ThrowIfNull(assembly);

        var definitions = new List<PermissionDefinition>();

        foreach (var type in assembly.GetTypes())
        {
            var group = type.GetCustomAttribute<PermissionGroupAttribute>();
            if (group is null) continue;

            foreach (var field in type.GetFields(BindingFlags.Public | BindingFlags.Static))
            {
                // IsLiteral holds only for const fields, so static readonly strings are silently
                // skipped.
                if (!field.IsLiteral || field.FieldType != typeof(string)) continue;

                var permission = field.GetCustomAttribute<PermissionAttribute>()
                    ?? throw new InvalidOperationException($"{type.FullName}.{field.Name}: отсутствует [Permission]");

                var code = (string)field.GetRawConstantValue()!;
                if (!CodeFormat.IsMatch(code)) throw new InvalidOperationException($"{type.FullName}.{field.Name}: некорректный код права '{code}'");

                definitions.Add(new PermissionDefinition
                {
                    Code = code,
                    DisplayName = permission.DisplayName,
                    GroupName = group.DisplayName
                });
            }
        }

        // The duplicate check runs after everything is collected and reports just the first
        // repeated code.
        var duplicate = definitions.GroupBy(p => p.Code).FirstOrDefault(g => g.Count() > 1);
        if (duplicate is not null) throw new InvalidOperationException($"Дублирующийся код права: '{duplicate.Key}'");

        return definitions;
    }
}
