/*
 * Converts colour-valued containers into the same containers holding colour pointers. Each
 * overload unwraps its container, carries over keys, criteria, modes and targets, and calls the
 * Color overload, which wraps a colour with ColorPointer.FromColor. Nested containers recurse: a
 * CalculatedValue migrates each condition, and each condition migrates its value. The generic
 * Migrate reads an old message field, lets MigrateSwitch choose an overload by the value's runtime
 * type, casts the result to TTarget and writes it to the new field.
 */
using Dratanor.Oak.Core.Enums;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Modification.Modifiers;
using Grunt.Chromatics;
using System;
using System.Linq;
using Dratanor.Foundation.Linq;
using Dratanor.Serialization.Composites;
using Dratanor.Oak.Core.Modification.Styling;
using Dratanor.Foundation;
using Dratanor.Oak.Core.Resources;
using Dratanor.Oak.Core.Modification.Calculation;
using Dratanor.Oak.Core.Theming;
using Dratanor.Dynamic.Settings;

namespace Dratanor.Oak.Core.Migrators;

public static partial class ColorPointerMigrator
{
    /// <summary>
    /// Conditions are migrated one by one in their original order.
    /// </summary>
    public static CalculatedValue<IColorPointer> Migrate(CalculatedValue<Color> input)
    {
        if (input == null) throw new ArgumentNullException(nameof(input));

        return
        (
            new CalculatedValue<IColorPointer>
            ([
                ..input.Conditions
                    .Select(x => Migrate(x))
            ])
        );
    }

    public static CalculatedValueCondition<IColorPointer> Migrate(CalculatedValueCondition<Color> input)
    {
        if (input == null) throw new ArgumentNullException(nameof(input));

        // Key and criteria are passed on as they are; only the value is converted.
        var criteria = input.Criteria;
        var key = input.Key;
        var value = Migrate(input.Value);
        
        return CalculatedValueCondition<IColorPointer>.Create(key, value, criteria);
    }

    public static IColorPointer Migrate(Color input)
    {
        return ColorPointer.FromColor(input);
    }

    /// <summary>
    /// An empty Maybe yields an empty Maybe without reaching the ModableValue overload.
    /// </summary>
    public static Maybe<ModableValue<IColorPointer>> Migrate(Maybe<ModableValue<Color>> input)
    {
        if (input.HasValue == false)
            return Maybe<ModableValue<IColorPointer>>.Empty;

        return new Maybe<ModableValue<IColorPointer>>(Migrate(input.Value));
    }

    /// <summary>
    /// The LinkedColorMode is carried over unchanged; only the colour becomes a pointer.
    /// </summary>
    public static ModableValue<IColorPointer, LinkedColorMode> Migrate(ModableValue<Color, LinkedColorMode> input)
    {
        if (input == null) throw new ArgumentNullException(nameof(input));

        return ModableValue<IColorPointer, LinkedColorMode>.Create(Migrate(input.Value), input.Mode);
    }

    public static ModableValue<IColorPointer> Migrate(ModableValue<Color> input)
    {
        if (input == null) throw new ArgumentNullException(nameof(input));

        return ModableValue<IColorPointer>.Create(Migrate(input.Value), input.Mode);
    }

    /// <summary>
    /// An empty stack returns the shared Empty stack; otherwise targets are kept, values are
    /// converted and the order is preserved.
    /// </summary>
    public static StaticCustomizationStack<IColorPointer> Migrate(StaticCustomizationStack<Color> input)
    {
        if (input.Customizations.IsEmpty)
            return StaticCustomizationStack<IColorPointer>.Empty;

        return
        (
            new StaticCustomizationStack<IColorPointer>
            ([
                ..input
                    .Customizations
                    .Select(x => new StaticCustomization<IColorPointer>(x.Target, Migrate(x.Value)))
            ])
        );
    }

    /// <summary>
    /// Runs only when the old field is set and the new one is not; in every other case it does
    /// nothing and throws no error. TTarget must be the return type of the overload chosen, or the
    /// cast throws; for example, a StaticCustomizationStack&lt;Color&gt; source needs
    /// StaticCustomizationStack&lt;IColorPointer&gt; as TTarget.
    /// </summary>
    public static void Migrate<TSource, TTarget>(IMigrationMessage message, UInt32 oldField, UInt32 newField)
    {
        if (message.IsExplicitlySet(oldField) && !message.IsExplicitlySet(newField))
        {
            // Dispatch follows the stored value's runtime type, not TSource; a null value matches
            // no type pattern, so it reaches the discard arm and throws NotSupportedException.
            var newValue = (TTarget)MigrateSwitch<TSource>(message.GetMemberValue<TSource>(oldField));
            message.OverwriteValue(newField, newValue);
        }
    }

    /// <summary>
    /// Picks the Migrate overload by the runtime type of the stored value; a type without one
    /// throws.
    /// </summary>
    private static object MigrateSwitch<TSource>(TSource input) => input switch
    {
        CalculatedValue<Color> value => Migrate(value),
        CalculatedValueCondition<Color> value => Migrate(value),
        Color value => Migrate(value),
        Maybe<ModableValue<Color>> value => Migrate(value),
        ModableValue<Color, LinkedColorMode> value => Migrate(value),
        ModableValue<Color> value => Migrate(value),
        StaticCustomizationStack<Color> value => Migrate(value),
        _ => throw new NotSupportedException($"No colour pointer migration for {typeof(TSource)}")
    };
}
