/*
 * Supplies the secondary fill colour for Harvey ball cells. For such a cell the chained value is
 * kept when its origin is at least static formatting, and transparent is used otherwise.
 * Non-Harvey-ball cells pass straight through to the chain. It mirrors the primary fill resolver,
 * differing only in the default colour.
 */
using System.Collections.Immutable;
using Dratanor.Elements.Primitives;
using Dratanor.Oak.Core.Modification.Styling;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using Grunt.Chromatics;
using Dratanor.Oak.Core.OptionProviders;
using Dratanor.Oak.Core.Enums;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Tables;
using Microsoft.Extensions.DependencyInjection;

namespace Dratanor.Oak.Core.SyntaxStructure;

public sealed class StaticGraphicsHarveyBallSecondaryFillValue : ISyntaxPropertyValue<Color>
{
    private readonly TableGraphicsCustomization _source;

    public StaticGraphicsHarveyBallSecondaryFillValue(TableGraphicsCustomization source)
    {
        _source = source;
    }

    public ITraceableValue<Color> ResolveValue(ISyntaxAmbientContext ambientContext, ISyntaxChainedValueResolver<Color> chainedProperty, ISyntaxPropertyCollection properties, ISyntaxCalculationResultCollection calculations)
    {
        ISyntaxNodePath path = chainedProperty.Path;

        StructureDimensionKey? columnKey = path.GetColumnKey();
        StructureDimensionKey? rowKey = path.GetRowKey();

        if (columnKey.HasValue && rowKey.HasValue
            && _source.TryGetGraphics(new CellStructureKey(columnKey.Value, rowKey.Value), out IStaticCellGraphics? graphics)
            && graphics is HarveyBallStaticCellGraphics)
        {
            // The chain is consulted first, because an explicit secondary fill at or above static
            // formatting must not be overwritten by the transparent default.
            ITraceableValue<Color> resolvedValue = chainedProperty.ResolveContainer(ambientContext, calculations);
            // With an origin ordered below StaticFormatting, the secondary part of the ball is
            // drawn as Colors.Transparent.
            return resolvedValue.Origin >= PropertyOrigin.StaticFormatting
                ? resolvedValue
                : TraceableValue.StaticFormatting(Colors.Transparent);
        }

        // Fallback for cells whose graphics are missing or of another kind.
        return chainedProperty.ResolveContainer(ambientContext, calculations);
    }
}
