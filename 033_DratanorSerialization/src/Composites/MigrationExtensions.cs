/*
 * Fills a field with a default only when the message holds no value for it, returning whether the
 * default was applied.
 */
using System;

namespace Dratanor.Serialization.Composites;

public static class MigrationExtensions
{
    public static bool SetMigrationDefaultValueFactory(this IMigrationMessage message, uint fieldNumber,
        Func<object?> defaultValueFactory)
    {
        ArgumentNullException.ThrowIfNull(message, nameof(message));
        ArgumentNullException.ThrowIfNull(defaultValueFactory, nameof(defaultValueFactory));

        // The factory runs only past this check; on a MetaMessage the overwrite itself marks the
        // field as set, so a second call for the same field returns false.
        if (message.IsExplicitlySet(fieldNumber)) return false;

        object? defaultValue = defaultValueFactory();
        message.OverwriteValue(fieldNumber, defaultValue);
        return true;
    }

    public static bool SetMigrationDefaultValue(this IMigrationMessage message, uint fieldNumber, object? defaultValue)
    {
        ArgumentNullException.ThrowIfNull(message, nameof(message));

        if (message.IsExplicitlySet(fieldNumber)) return false;

        message.OverwriteValue(fieldNumber, defaultValue);
        return true;
    }
}
