/*
 * Converts legacy chart colour keys into either a colour scheme pointer or a single colour value,
 * depending on the target type the caller asks for. Migrate guards the fields, MigrateSwitch picks
 * the conversion by TTarget, and the public MigrateToMultiColor and MigrateToSingleColor dispatch
 * on the concrete legacy key type to private overloads. Scheme keys equal to one of six fixed
 * gradient keys become gradient pointers, other scheme keys become custom pointers, and single
 * colour keys carry their colour over.
 */
using Dratanor.Oak.Core.Enums;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Modification.Modifiers.Settings;
using Dratanor.Oak.Core.Modification.Styling;
using Dratanor.Oak.Core.Resources;
using Grunt.Chromatics;
using System;
using System.Reactive;
using Dratanor.Foundation.Linq;
using Dratanor.Diagnostics;
using Dratanor.Serialization.Composites;
using Dratanor.Foundation;
using Dratanor.Library.Serializable.References;
using Dratanor.Oak.Core.Modification.Calculation;
using Dratanor.Oak.Core.MigrationTypes;
using Dratanor.Oak.Core.Theming;

namespace Dratanor.Oak.Core.Migrators;

public static class ColorSchemePointerMigrator
{
    /// <summary>
    /// The order of checks matters: an explicitly set new field returns even when the old field is
    /// unset, and only otherwise does a missing old field throw InvalidOperationException.
    /// </summary>
    public static void Migrate<TSource, TTarget>(IMigrationMessage message, UInt32 oldField, UInt32 newField)
    {
        if (message.IsExplicitlySet(newField))
            return;
        
        if (!message.IsExplicitlySet(oldField))
            throw new InvalidOperationException("Cannot migrate when the required source field is not set");
        
        var newValue = (TTarget)MigrateSwitch<TSource, TTarget>(message.GetMemberValue<TSource>(oldField));
        message.OverwriteValue(newField, newValue);
    }
    
    /// <summary>
    /// Each arm passes a concretely typed value, so overload resolution picks the private overload
    /// rather than recursing into this one. Key types other than the two handled fall back to a
    /// page colour scheme pointer.
    /// </summary>
    public static IColorSchemePointer MigrateToMultiColor(ILegacyChartColorKey input) =>
        input switch
        {
            LegacyColorSchemeKey colorScheme => MigrateToMultiColor(colorScheme),
            LegacySingleColorKey colorSingle => MigrateToMultiColor(colorSingle),
            _ => new PageColorSchemePointer() // Fallback
        };

    /// <summary>
    /// Only single colour keys hold a colour; a scheme key or any other key gives an automatic
    /// value, so a scheme key migrated here keeps nothing of its key.
    /// </summary>
    public static ModableValue<IColorPointer> MigrateToSingleColor(ILegacyChartColorKey input) =>
        input switch
        {
            LegacySingleColorKey singleColor => MigrateToSingleColor(singleColor),
            _ => ModableValue<IColorPointer>.Automatic()
        };
    
    /// <summary>
    /// TTarget is compared by exact type, so only IColorSchemePointer and
    /// ModableValue&lt;IColorPointer&gt; are handled; any other target, or a source that is not a
    /// legacy chart colour key, throws NotSupportedException.
    /// </summary>
    private static Object MigrateSwitch<TSource, TTarget>(TSource input)
    {
        if (input is ILegacyChartColorKey legacyChartColorKey)
        {
            if (typeof(TTarget) == typeof(IColorSchemePointer))
                return MigrateToMultiColor(legacyChartColorKey);
            
            if (typeof(TTarget) == typeof(ModableValue<IColorPointer>))
                return MigrateToSingleColor(legacyChartColorKey);
        }

        throw new NotSupportedException($"Unsupported migration type {input.GetType()}");
    }
    
    private static IColorSchemePointer MigrateToMultiColor(LegacyColorSchemeKey input)
    {
        // A key equal to any of the six gradient keys becomes a gradient pointer that keeps the
        // original key; every other key becomes a custom scheme pointer with the same key.
        if (input.Key == ResourceItemKey.Create(s_gradientCoolKey)
            || input.Key == ResourceItemKey.Create(s_gradientNeonKey)
            || input.Key == ResourceItemKey.Create(s_gradientSpringKey)
            || input.Key == ResourceItemKey.Create(s_gradientWarmKey)
            || input.Key == ResourceItemKey.Create(s_gradientParulaKey)
            || input.Key == ResourceItemKey.Create(s_gradientJetKey))
            return new GradientColorSchemePointer(input.Key);
        
        return new CustomColorSchemePointer(input.Key);
    }

    private static IColorSchemePointer MigrateToMultiColor(LegacySingleColorKey input)
    {
        // A single colour becomes a scheme made of that one colour.
        return new SingleColorSchemePointer(ColorPointer.FromColor(input.Color));
    }
    
    private static ModableValue<IColorPointer> MigrateToSingleColor(LegacySingleColorKey input)
    {
        // Manual mode makes the migrated colour the value actually set instead of an automatic
        // one.
        return ModableValue<IColorPointer>.Manual(ColorPointer.FromColor(input.Color));
    }
    
    /// <summary>
    /// These six identifiers decide which stored scheme keys count as gradients; changing any of
    /// them sends matching keys down the custom scheme path instead.
    /// </summary>
    private static readonly Guid s_gradientCoolKey = Guid.Parse("bb9c34bc-88bd-4296-aa4b-fe756b1f631a");
    private static readonly Guid s_gradientJetKey = Guid.Parse("01abb85a-7261-4278-9f04-082c62e1ea36");
    private static readonly Guid s_gradientNeonKey = Guid.Parse("0dec4a67-f00c-4d69-a0da-8d8b71b3d0b7");
    private static readonly Guid s_gradientParulaKey = Guid.Parse("c20bc761-780a-4f7b-9bac-98eab5711624");
    private static readonly Guid s_gradientSpringKey = Guid.Parse("e5793065-bc3a-408a-8636-8a6bab7820fa");
    private static readonly Guid s_gradientWarmKey = Guid.Parse("f95db7e8-8b19-4114-98c7-0ae9fa9bb04b");
}
