namespace Galvinor.Permissions.RabbitMq;

/// <summary>
/// Сбрасывает кеш прав пользователя; реализуется и регистрируется сервисом-хостом.
/// </summary>
public interface ICacheInvalidator
{
    void InvalidateCache(Guid userId);
}
