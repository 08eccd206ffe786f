/*
 * Supplies a cell's graphics width or height from its configured static graphics size. The two
 * factories fix which axis of the stored size is read. Resolution applies only to plain cell paths
 * without a modifier key. The axis mode must also be something other than Inherit. The chosen axis
 * value is then converted to a ModableLength with static formatting origin, and anything else
 * defers to the chained resolver.
 */
using System;
using System.Collections.Immutable;
using Dratanor.Elements.Primitives;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Modification.Styling;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using Grunt.Chromatics;
using Dratanor.Oak.Core.OptionProviders;
using Dratanor.Oak.Core.Enums;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Tables;
using Microsoft.Extensions.DependencyInjection;
using Dratanor.Dynamic.Settings;

namespace Dratanor.Oak.Core.SyntaxStructure;

public sealed class StaticGraphicsSizeValue : ISyntaxPropertyValue<ModableLength>
{
    /// <summary>
    /// Selects one axis from a stored size, so a single resolver class can serve both width and
    /// height.
    /// </summary>
    private readonly Func<StaticGraphicsSize, ModableValue<double, SizeSettingMode>> _axis;
    private readonly TableGraphicsCustomization _source;

    /// <summary>
    /// Private so that instances come only from Width or Height, which guarantees a valid axis
    /// selector.
    /// </summary>
    private StaticGraphicsSizeValue(TableGraphicsCustomization source, Func<StaticGraphicsSize, ModableValue<double, SizeSettingMode>> axis)
    {
        _source = source;
        _axis = axis;
    }

    public static StaticGraphicsSizeValue Width(TableGraphicsCustomization source)
    {
        return new StaticGraphicsSizeValue(source, size => size.Width);
    }

    public static StaticGraphicsSizeValue Height(TableGraphicsCustomization source)
    {
        return new StaticGraphicsSizeValue(source, size => size.Height);
    }

    public ITraceableValue<ModableLength> ResolveValue(ISyntaxAmbientContext ambientContext, ISyntaxChainedValueResolver<ModableLength> chainedProperty, ISyntaxPropertyCollection properties, ISyntaxCalculationResultCollection calculations)
    {
        ISyntaxNodePath path = chainedProperty.Path;

        StructureDimensionKey? columnKey = path.GetColumnKey();
        StructureDimensionKey? rowKey = path.GetRowKey();

        // A path carrying a modifier key is not sized here, even when its row and column match a
        // configured cell.
        if (path.GetModifierKey() is null && columnKey.HasValue && rowKey.HasValue
            && _source.TryGetSize(new CellStructureKey(columnKey.Value, rowKey.Value), out StaticGraphicsSize size)
            && _axis(size).Mode != SizeSettingMode.Inherit)
        {
            return TraceableValue.StaticFormatting(ModableLength.FromModableValue(_axis(size)));
        }

        // Modifier paths, unaddressable paths, cells without a stored size and Inherit axes all
        // take the chained length.
        return chainedProperty.ResolveContainer(ambientContext, calculations);
    }
}
