/*
 * Upgrades stored resource collections by unwrapping each LegacySharedColorScheme into the scheme
 * it wraps. MigrateFromLegacy is the migration entry point and runs only when the new field is not
 * yet set. It reads the old field, lets MigrateSwitch pick the array or dictionary overload by the
 * value's runtime type, and writes the result into the new field. The old field is read but not
 * cleared.
 */
using Dratanor.Foundation;
using Dratanor.Serialization.Composites;
using System.Diagnostics.CodeAnalysis;
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using Dratanor.Oak.Core.Resources;
using System.Linq;
using Dratanor.Library.Serializable.References;
using Dratanor.Oak.Core.MigrationTypes;

namespace Dratanor.Oak.Core.Migrators;

public sealed partial class ResourceMigrator
{
    /// <summary>
    /// Only the outer legacy wrapper is removed; any other item is returned as the same reference.
    /// </summary>
    public static IResourceItem MigrateFromLegacyItem(IResourceItem item)
    {
        if (item is LegacySharedColorScheme legacyScheme)
        {
            return legacyScheme.InnerScheme;
        }
        else
        {
            return item;
        }
    }

    public static void MigrateFromLegacy<TType>(IMigrationMessage message, uint oldField, uint newField)
    {
		// An already set new field takes precedence and makes the call a no-op. Otherwise the old
		// field must be set, or InvalidOperationException is thrown.
		if (!message.IsExplicitlySet(newField))
		{ 
			if (!message.IsExplicitlySet(oldField))
			{
				throw new InvalidOperationException("Cannot migrate when the required source field is not set");
			}
			
			var oldValue = message.GetMemberValue<TType>(oldField);
			// TType must be ImmutableArray<IResourceItem> or ImmutableDictionary<ResourceItemKey,
			// IResourceItem>; any other type throws NotSupportedException.
			var migratedValue = MigrateSwitch(oldValue);

			message.OverwriteValue(newField, migratedValue);
		}
    }

    /// <summary>
    /// Picks the MigrateFromLegacyCore overload by the stored collection type; any other type
    /// throws.
    /// </summary>
    private static object MigrateSwitch<TType>(TType oldValue) => oldValue switch
    {
        ImmutableArray<IResourceItem> items => MigrateFromLegacyCore(items),
        ImmutableDictionary<ResourceItemKey, IResourceItem> items => MigrateFromLegacyCore(items),
        _ => throw new NotSupportedException($"No resource migration for {typeof(TType)}")
    };

    private static ImmutableArray<IResourceItem> MigrateFromLegacyCore(ImmutableArray<IResourceItem> old)
    {
#pragma warning disable CS0618 // Type or member is obsolete - LegacySharedColorScheme still exists as a migrator currently
        // Length and order are kept, so [legacy wrapping scheme S, item I] becomes [S, I].
        return old.Select(x => 
            {
            return MigrateFromLegacyItem(x);

            }).ToImmutableArray();
#pragma warning restore CS0618 // Type or member is obsolete
    }

    private static ImmutableDictionary<ResourceItemKey, IResourceItem> MigrateFromLegacyCore(ImmutableDictionary<ResourceItemKey, IResourceItem> old)
    {
#pragma warning disable CS0618 // Type or member is obsolete - LegacySharedColorScheme still exists as a migrator currently
        // Keys are kept and only the values are unwrapped, so every entry stays under its original
        // key.
        return old.Select(kvp => new KeyValuePair<ResourceItemKey, IResourceItem>(kvp.Key, MigrateFromLegacyItem(kvp.Value))).ToImmutableDictionary();
#pragma warning restore CS0618 // Type or member is obsolete
    }
}
