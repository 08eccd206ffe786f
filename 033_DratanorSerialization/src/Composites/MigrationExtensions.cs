using System;

namespace Dratanor.Serialization.Composites;

public static class MigrationExtensions
{
    /// <summary>
    /// The factory runs only when the field is not explicitly set, so its cost is avoided
    /// otherwise. Returns false when an existing value was kept.
    /// </summary>
    public static bool SetMigrationDefaultValueFactory(this IMigrationMessage message, uint fieldNumber,
        Func<object?> defaultValueFactory)
    {
        ArgumentNullException.ThrowIfNull(message, nameof(message));
        ArgumentNullException.ThrowIfNull(defaultValueFactory, nameof(defaultValueFactory));

        if (message.IsExplicitlySet(fieldNumber)) return false;

        object? defaultValue = defaultValueFactory();
        message.OverwriteValue(fieldNumber, defaultValue);
        return true;
    }

    /// <summary>
    /// Null is a legal default. Returns false when the field already holds a value.
    /// </summary>
    public static bool SetMigrationDefaultValue(this IMigrationMessage message, uint fieldNumber, object? defaultValue)
    {
        ArgumentNullException.ThrowIfNull(message, nameof(message));

        if (message.IsExplicitlySet(fieldNumber)) return false;

        message.OverwriteValue(fieldNumber, defaultValue);
        return true;
    }

    /// <summary>
    /// Sets the new field from the old one through <paramref name="migrate"/>, or to
    /// <paramref name="fallback"/> when the old field was not read; a new field that was read
    /// stays as it is.
    /// </summary>
    public static bool MigrateWithFallback<TOld, TNew>(this IMigrationMessage message, uint oldFieldNumber,
        uint newFieldNumber, Func<TOld, TNew> migrate, TNew fallback)
    {
        ArgumentNullException.ThrowIfNull(message, nameof(message));
        ArgumentNullException.ThrowIfNull(migrate, nameof(migrate));

        if (message.IsExplicitlySet(newFieldNumber)) return false;

        TNew value = message.IsExplicitlySet(oldFieldNumber)
            ? migrate(message.GetMemberValue<TOld>(oldFieldNumber)!)
            : fallback;
        message.OverwriteValue(newFieldNumber, value);
        return true;
    }
}
