/*
 * Migrates one message field generically by reading the old field, applying the caller's
 * conversion and writing the result to the new field.
 */
using System;

using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Diagnostics;
using Dratanor.Serialization.Composites;

namespace Dratanor.Oak.Core.Migrators;

public static class GeneralMigrator
{
    /// <summary>
    /// An explicitly set new field returns before migration is called, and a missing old field
    /// throws InvalidOperationException. The old field is not cleared.
    /// </summary>
    public static void MigrateValue<TValueOld, TValueNew>(
        IMigrationMessage message,
        UInt32 oldField,
        UInt32 newField,
        Func<TValueOld, TValueNew> migration
    )
    {
        if (message.IsExplicitlySet(newField))
            return;
        
        if (!message.IsExplicitlySet(oldField))
            throw new InvalidOperationException("Cannot migrate when the required source field is not set");
        
        var oldValue = message.GetMemberValue<TValueOld>(oldField);
        var newValue = migration(oldValue);
        message.OverwriteValue(newField, newValue);
    }
}
