/*
 * Supplies the border thickness for cells drawn as Harvey balls. For such a cell the chain is
 * still resolved first, and its value is kept if its origin ranks at or above static formatting.
 * Otherwise a thickness of 1.0 is substituted and marked as static formatting. Cells without
 * Harvey ball graphics get the chained value unchanged.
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

public sealed class StaticGraphicsHarveyBallBorderThicknessValue : ISyntaxPropertyValue<double>
{
    private readonly TableGraphicsCustomization _source;

    public StaticGraphicsHarveyBallBorderThicknessValue(TableGraphicsCustomization source)
    {
        _source = source;
    }

    public ITraceableValue<double> ResolveValue(ISyntaxAmbientContext ambientContext, ISyntaxChainedValueResolver<double> chainedProperty, ISyntaxPropertyCollection properties, ISyntaxCalculationResultCollection calculations)
    {
        ISyntaxNodePath path = chainedProperty.Path;

        StructureDimensionKey? columnKey = path.GetColumnKey();
        StructureDimensionKey? rowKey = path.GetRowKey();

        if (columnKey.HasValue && rowKey.HasValue
            && _source.TryGetGraphics(new CellStructureKey(columnKey.Value, rowKey.Value), out IStaticCellGraphics? graphics)
            && graphics is HarveyBallStaticCellGraphics)
        {
            // The chain is resolved before choosing, because only its origin tells whether a value
            // was explicitly set at static formatting level or higher.
            ITraceableValue<double> resolvedValue = chainedProperty.ResolveContainer(ambientContext, calculations);
            // This relies on PropertyOrigin ordering. A value whose origin sorts below
            // StaticFormatting is replaced by 1.0, while one at or above it wins.
            return resolvedValue.Origin >= PropertyOrigin.StaticFormatting
                ? resolvedValue
                : TraceableValue.StaticFormatting(1.0d);
        }

        // Not a Harvey ball cell, or no full cell key, so no default is forced.
        return chainedProperty.ResolveContainer(ambientContext, calculations);
    }
}
