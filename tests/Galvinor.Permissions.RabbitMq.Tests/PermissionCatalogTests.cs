/*
 * Checks that PermissionCatalog.Collect throws InvalidOperationException for three bad inputs: a
 * group constant without a Permission attribute, a badly formed code, and one code declared in two
 * groups. Each case builds its own in-memory assembly through Reflection.Emit. The check is on a
 * fragment of the exception message, so it fails if another rule trips first.
 */
using System.Reflection;
using System.Reflection.Emit;
using Galvinor.Permissions.Abstractions;
using Galvinor.Permissions.RabbitMq.Declaration;

namespace Galvinor.Permissions.RabbitMq.Tests;

public class PermissionCatalogTests
{
    [Fact]
    public void Collect_rejects_unmarked_constant_bad_code_and_repeated_code()
    {
        AssertRejected("отсутствует [Permission]", ("Orders", "orders.read", false));
        // Differs from the valid orders.read only in letter case.
        AssertRejected("некорректный код права", ("Orders", "Orders.Read", true));
        // Two group names give two emitted types, each holding an orders.read constant.
        AssertRejected("Дублирующийся код права", ("Orders", "orders.read", true), ("Billing", "orders.read", true));
    }

    private static void AssertRejected(string reason, params (string Group, string Code, bool Marked)[] fields)
    {
        var ex = Assert.Throws<InvalidOperationException>(() => PermissionCatalog.Collect(Emit(fields)));
        Assert.Contains(reason, ex.Message);
    }

    /// <summary>
    /// Builds an assembly with one group class per group name, each holding its string constants.
    /// </summary>
    private static Assembly Emit((string Group, string Code, bool Marked)[] fields)
    {
        // A fresh GUID in the name keeps each call's assembly distinct from earlier ones.
        var assembly = AssemblyBuilder.DefineDynamicAssembly(new AssemblyName("Emitted" + Guid.NewGuid().ToString("N")), AssemblyBuilderAccess.Run);
        var module = assembly.DefineDynamicModule("Emitted");
        foreach (var group in fields.GroupBy(f => f.Group))
        {
            var type = module.DefineType(group.Key, TypeAttributes.Public | TypeAttributes.Abstract | TypeAttributes.Sealed);
            type.SetCustomAttribute(Attribute<PermissionGroupAttribute>(group.Key));
            foreach (var (_, code, marked) in group)
            {
                // Public, static and literal together make the field a const, which is what the
                // catalog scans; the field is named after its code.
                var field = type.DefineField(code, typeof(string), FieldAttributes.Public | FieldAttributes.Static | FieldAttributes.Literal);
                field.SetConstant(code);
                // Unmarked fields get no Permission attribute, which drives the first case; the
                // display name is simply the code.
                if (marked) field.SetCustomAttribute(Attribute<PermissionAttribute>(code));
            }
            // Finishes the type so that it is part of the assembly handed to Collect.
            type.CreateType();
        }
        return assembly;
    }

    /// <summary>
    /// Calls the single-string constructor that both attribute classes have.
    /// </summary>
    private static CustomAttributeBuilder Attribute<T>(string displayName) =>
        new(typeof(T).GetConstructor([typeof(string)])!, [displayName]);
}
