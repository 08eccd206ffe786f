using System;
using Dratanor.Library.Serializable.References;
using Dratanor.Oak.Core.Enums;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Modification.Styling;
using Dratanor.Oak.Core.OptionProviders;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Serialization.Composites;
using System.Collections.Immutable;
using Dratanor.Library;
using System.Diagnostics.CodeAnalysis;
using Dratanor.Dynamic.Settings;

namespace Dratanor.Oak.Core.Migrators;

/// <summary>
/// Converts legacy Key values to IconKey during deserialization, applying a fixed relocation table
/// before the one-way conversion.
/// </summary>
public static class IconKeyMigrator
{
    public static void MigrateKey(IMigrationMessage message, uint oldField, uint newField)
    {
        GeneralMigrator.MigrateValue<Key, IconKey>(message, oldField, newField, Migrate);
    }

    public static void MigrateModableKey(IMigrationMessage message, uint oldField, uint newField)
    {
        GeneralMigrator.MigrateValue<ModableValue<Key>?, ModableValue<IconKey>?>(message, oldField, newField, Migrate);
    }

    /// <summary>
    /// Remaps three specific legacy keys to other keys and returns every other key unchanged, so
    /// running it twice yields the same result.
    /// </summary>
    private static Key LegacyDupeRelocation(Key key)
    {
        // Move one dupe (as identified by 66.1)
        // This is the (only) reason this method is *not* a strict migration
        if (key == Key.FromInt32(112))
        {
            return Key.FromInt32(7);
        }

        // Move the other dupe (as identified by 66.1)
        if (key == Key.FromInt32(180))
        {
            return Key.FromInt32(35);
        }

        // Remove the clean-up artifact (as described in issue #131604)
        if (key == Key.FromInt32(183))
        {
            return Key.FromInt32(110);
        }

        return key;
    }

    private static IconKey Migrate([NotNull] Key? input)
    {
        if (input is null)
        {
            throw new ArgumentNullException(nameof(input));
        }

        // Relocation must run before FromLegacyKey so the relocated key, not the original, is the
        // one converted.
        input = LegacyDupeRelocation(input);

        // IMPORTANT: This one-way migration *assumes* that overflows have already been replaced with 450,
        // and that the key must be >= 451 (see issue #131604 comment 3.5).
        return IconKey.FromLegacyKey(input);
    }

    /// <summary>
    /// Keeps the setting mode as is and converts only the value, using the same relocation as the
    /// plain key path.
    /// </summary>
    private static ModableValue<IconKey> Migrate([NotNull] ModableValue<Key>? input)
    {
        if (input is null)
        {
            throw new ArgumentNullException(nameof(input));
        }

        Key value = input.Value;
        SettingMode mode = input.Mode;

        // IMPORTANT: This one-way migration *assumes* that overflows have already been replaced with 450,
        // and that the key must be >= 451 (see issue #131604 comment 3.5).
        return ModableValue<IconKey>.Create(IconKey.FromLegacyKey(LegacyDupeRelocation(value)), mode);
    }
}
