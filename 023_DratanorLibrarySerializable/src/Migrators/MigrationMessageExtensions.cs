using System;
using Dratanor.Serialization.Composites;

namespace Dratanor.Library.Serializable.Migrators;

/// <summary>
/// Moves a value that older versions stored in one field into the field that replaced it,
/// converting it on the way. A target field that the data already holds is never touched.
/// </summary>
public static class MigrationMessageExtensions
{
    /// <summary>
    /// Converts the old field's value into the new field. Nothing happens when the new field is set
    /// or the old one is not.
    /// </summary>
    public static void Migrate<TSource, TTarget>(this IMigrationMessage message, uint oldField, uint newField,
        Func<TSource, TTarget> migrateFunc)
    {
        ArgumentNullException.ThrowIfNull(message);
        ArgumentNullException.ThrowIfNull(migrateFunc);

        if (message.IsExplicitlySet(newField) || !message.IsExplicitlySet(oldField))
            return;

        message.OverwriteValue(newField, migrateFunc(message.GetMemberValue<TSource>(oldField)));
    }

    /// <summary>
    /// Like Migrate, but when neither field is set the new field gets the fallback value.
    /// </summary>
    public static void MigrateWithFallback<TSource, TTarget>(this IMigrationMessage message, uint instanceMemberId,
        uint nonLegacyMemberId, Func<TSource, TTarget> migrateFunc, TTarget fallbackValue)
    {
        ArgumentNullException.ThrowIfNull(message);
        ArgumentNullException.ThrowIfNull(migrateFunc);

        if (message.IsExplicitlySet(nonLegacyMemberId))
            return;

        var value = message.IsExplicitlySet(instanceMemberId)
            ? migrateFunc(message.GetMemberValue<TSource>(instanceMemberId))
            : fallbackValue;
        message.OverwriteValue(nonLegacyMemberId, value);
    }
}
