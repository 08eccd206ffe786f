/*
 * Turns legacy keys into font family keys by reading the key bytes as UTF-8 text and renaming a
 * fixed set of family names. The ModableValue and customization stack overloads apply the same
 * conversion to each contained key, keeping the mode and the targets.
 */
using Dratanor.Library.Serializable.References;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Modification.Styling;
using System;
using System.Text;
using System.Collections.Immutable;
using System.Linq;
using Dratanor.Serialization.Composites;
using Dratanor.Foundation;
using Dratanor.Oak.Core.Modification.Calculation;

namespace Dratanor.Oak.Core.Migrators;

public static class FontFamilyKeyMigrator
{
    public static FontFamilyKey Migrate(Key input)
    {
        // A null or empty key gives FontFamilyKey.Invalid rather than a key with an empty name.
        var isEmpty = input is null || input.IsEmpty;
        if (isEmpty)
            return FontFamilyKey.Invalid;

        var value = input.ByteRepresentation;
        // The bytes are decoded as UTF-8; invalid byte sequences are replaced with the replacement
        // character rather than throwing.
        var str = UTF8Encoding.UTF8.GetString(value.ToArray());
        var mappedStr = MapFamilyName(str);
        return new(mappedStr);
    }

    /// <summary>
    /// The mode is carried over and only the key is converted.
    /// </summary>
    public static ModableValue<FontFamilyKey> Migrate(ModableValue<Key> input)
        => ModableValue<FontFamilyKey>.Create(Migrate(input.Value), input.Mode);

    public static StaticCustomizationStack<FontFamilyKey> Migrate(StaticCustomizationStack<Key> input)
    {
        // An empty stack returns the shared Empty stack; otherwise targets are kept and the order
        // is preserved.
        if(input.Customizations.IsEmpty)
            return StaticCustomizationStack<FontFamilyKey>.Empty;

        return
        (
            new StaticCustomizationStack<FontFamilyKey>
            (ImmutableArray.ToImmutableArray(input.Customizations
                    .Select(x => new StaticCustomization<FontFamilyKey>(x.Target, Migrate(x.Value)))))
        );
    }

    /// <summary>
    /// Names are matched exactly and case-sensitively, and a name matching the left side of an arm
    /// becomes the longer name on its right. Any name not listed, including one that differs only
    /// in case, passes through unchanged.
    /// </summary>
    private static String MapFamilyName(String oldName)
    {
        return oldName switch
        {
            ///// Renamed case, need to migrate
            "Arial Rounded MT" => "Arial Rounded MT Bold",
            "Bernard MT" => "Bernard MT Condensed",
            "Britannic" => "Britannic Bold",
            "Cooper" => "Cooper Black",
            "Copperplate Gothic" => "Copperplate Gothic Bold",
            "Eras ITC" => "Eras Medium ITC",
            "Footlight MT" => "Footlight MT Light",
            "Franklin Gothic" => "Franklin Gothic Medium",
            "Gill Sans" => "Gill Sans Ultra Bold",
            "Harlow Solid" => "Harlow Solid Italic",
            "Inter BETA" => "Inter",
            "OCR A" => "OCR A Extended",
            "Rage" => "Rage Italic",
            "Script MT" => "Script MT Bold",

            _ => oldName,
        };
    }
}
