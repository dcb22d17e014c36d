/*
 * Tests AddPermissionDeclaration. A host started with the MassTransit test harness must publish
 * exactly one PermissionsDeclaredEvent. The event carries the domain name, the description and one
 * definition per attributed constant of the group class. A blank domain name must throw at
 * registration. The nested classes mix in inputs the scan must leave out.
 */
using Galvinor.Authorization.Contracts.Permission;
using Galvinor.Permissions.Abstractions;
using Galvinor.Permissions.RabbitMq.Declaration;
using MassTransit;
using MassTransit.Testing;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;

namespace Galvinor.Permissions.RabbitMq.Tests;

public class PermissionDeclarationTests
{
    [PermissionGroup("Заказы")]
    public static class OrderPermissions
    {
        [Permission("Просмотр заказов")]
        public const string Read = "orders.read";

        [Permission("Изменение позиций")]
        public const string ItemEdit = "orders.item_edit";

        /// <summary>
        /// Static readonly is not const, so this field must not show up among the declared
        /// permissions.
        /// </summary>
        public static readonly string NotConstant = "orders.not_constant";
    }

    /// <summary>
    /// Has no PermissionGroup attribute; the test expects its constant to be skipped rather than
    /// rejected.
    /// </summary>
    public static class NotAGroup
    {
        public const string Ignored = "Not A Code";
    }

    [Fact]
    public async Task Host_publishes_one_declaration_with_every_group_constant()
    {
        var builder = Host.CreateApplicationBuilder();
        builder.Services.AddMassTransitTestHarness();
        builder.Services.AddPermissionDeclaration("orders", "Сервис заказов", typeof(OrderPermissions).Assembly);
        using var host = builder.Build();
        await host.StartAsync();
        var harness = host.Services.GetRequiredService<ITestHarness>();

        // Any waits for the publish to arrive, so the Single check below doesn't race host
        // startup.
        Assert.True(await harness.Published.Any<PermissionsDeclaredEvent>());
        var declared = Assert.Single(harness.Published.Select<PermissionsDeclaredEvent>()).Context.Message;
        Assert.Equal("orders", declared.DomainName);
        Assert.Equal("Сервис заказов", declared.Description);
        // Both sides are sorted, so the order in which definitions are collected doesn't matter.
        Assert.Equal(
            ["orders.item_edit|Изменение позиций|Заказы", "orders.read|Просмотр заказов|Заказы"],
            declared.Permissions.Select(p => $"{p.Code}|{p.DisplayName}|{p.GroupName}").Order());
        await host.StopAsync();
    }

    [Fact]
    public void Blank_domain_name_is_rejected_at_registration()
    {
        // A whitespace-only name counts as blank.
        Assert.Throws<ArgumentException>(() =>
            new ServiceCollection().AddPermissionDeclaration(" ", "Сервис заказов", typeof(OrderPermissions).Assembly));
    }
}
