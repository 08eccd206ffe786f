/*
 * Resolves a list definition by overlaying optional level, bullet style, bullet color and bullet
 * size on the inherited definition. Each unset field keeps the inherited value. A merged
 * continuation definition keeps its continuation wrapper, and an inherited continuation is left
 * untouched unless applyToContinuations is set. The result is tagged with the origin given at
 * construction.
 */
using Dratanor.Elements.Primitives;
using Dratanor.Oak.Core.SyntaxStructure.Values;
using Dratanor.Oak.Core.Theming;
using Grunt.Chromatics;
using Dratanor.Oak.Core.SyntaxStructure.Calculations;

namespace Dratanor.Oak.Core.SyntaxStructure;

public sealed class BlendedListDefinitionValue : ISyntaxPropertyValue<IListDefinition>
{
    /// <summary>
    /// When false, an inherited ContinuationListDefinition is returned as is instead of being
    /// merged.
    /// </summary>
    private readonly bool _applyToContinuations;
    private readonly IColorPointer? _bulletColor;
    private readonly double? _bulletSize;
    private readonly BulletStyle? _bulletStyle;
    private readonly int? _listLevel;
    private readonly PropertyOrigin _origin;

    public BlendedListDefinitionValue(
        int? listLevel,
        BulletStyle? bulletStyle,
        bool applyToContinuations,
        PropertyOrigin origin) : this(listLevel, bulletStyle, null, null, applyToContinuations, origin)
    {
    }

    public BlendedListDefinitionValue(
        int? listLevel,
        BulletStyle? bulletStyle,
        IColorPointer? bulletColor,
        double? bulletSize,
        bool applyToContinuations,
        PropertyOrigin origin)
    {
        _listLevel = listLevel;
        _bulletStyle = bulletStyle;
        _bulletColor = bulletColor;
        _bulletSize = bulletSize;
        _applyToContinuations = applyToContinuations;
        _origin = origin;
    }

    private static Color? TryResolveColor(IColorPointer? pointer, ISyntaxAmbientContext ambientContext)
    {
        // Null pointers and text-color bindings yield no bullet color.
        if (pointer is null or BindingColorPointer { Strategy: TextColorBindingStrategy })
        {
            return null;
        }

        return ColorPointerResolver.TryResolve(pointer, ambientContext);
    }

    private IListDefinition Merge(IListDefinition inheritedValue, ISyntaxAmbientContext ambientContext)
    {
        // Example: with level 2 set here and an inherited definition at level 1 with style S, the
        // result has level 2 and style S.
        int level = _listLevel ?? inheritedValue.Level;

        BulletStyle style = _bulletStyle ?? inheritedValue.Style;

        // Unlike the other fields, a set color replaces the inherited one even when it resolves to
        // null. For example, a text-color binding clears the inherited bullet color.
        Color? color = _bulletColor is not null ? TryResolveColor(_bulletColor, ambientContext) : inheritedValue.BulletColor;

        double? size = _bulletSize ?? inheritedValue.BulletSize;

        ListDefinition listDefinition = new ListDefinition(level, style, color, size);

        // Re-wrapping keeps the continuation marker on the merged result.
        if (inheritedValue is ContinuationListDefinition)
        {
            return new ContinuationListDefinition(listDefinition);
        }

        return listDefinition;
    }

    private IListDefinition ResolveDefinition(
        ISyntaxAmbientContext ambientContext,
        ISyntaxChainedValueResolver<IListDefinition> chainedProperty,
        ISyntaxCalculationResultCollection calculations)
    {
        // Fast path: a fully defined definition replaces the inherited value directly

        if (_applyToContinuations && _bulletStyle is not null && _listLevel is not null && _bulletColor is null && _bulletSize is null)
        {
            // This skips the chained lookup entirely, so the result is a plain ListDefinition even
            // where the inherited value is a continuation.
            return new ListDefinition(_listLevel.Value, _bulletStyle.Value, null, null);
        }

        IListDefinition inheritedValue = chainedProperty.ResolveValue(ambientContext, calculations);

        if (inheritedValue is ContinuationListDefinition && !_applyToContinuations)
        {
            return inheritedValue;
        }

        return Merge(inheritedValue, ambientContext);
    }

    public ITraceableValue<IListDefinition> ResolveValue(
        ISyntaxAmbientContext ambientContext,
        ISyntaxChainedValueResolver<IListDefinition> chainedProperty,
        ISyntaxPropertyCollection properties,
        ISyntaxCalculationResultCollection calculations)
    {
        // Every path through ResolveDefinition is tagged with the same origin.
        return TraceableValue.Create(ResolveDefinition(ambientContext, chainedProperty, calculations), _origin);
    }
}
