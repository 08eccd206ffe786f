/*
 * Copies an immutable array field of a migration message into a functional list written to a new
 * field.
 */
using System;
using System.Collections.Immutable;

using Dratanor.Foundation;
using Dratanor.Foundation.Linq;
using Dratanor.Oak.Core.MigrationTypes;
using Dratanor.Serialization.Composites;

namespace Dratanor.Oak.Core.Migrators;

public sealed class FunctionalListMigrator
{
    /// <summary>
    /// An explicitly set new field makes this return first; only then does a missing old field
    /// throw InvalidOperationException. The old field is left in place.
    /// </summary>
    public static void FromImmutableArray<TType>(IMigrationMessage message, UInt32 oldField, UInt32 newField)
    {
        if (message.IsExplicitlySet(newField))
            return;
        
        if (!message.IsExplicitlySet(oldField))
            throw new InvalidOperationException("Cannot migrate when the required source field is not set");

        var migration = message.GetMemberValue<ImmutableArray<TType>>(oldField).ToFunctionalList();
        message.OverwriteValue(newField, migration);
    }
}
