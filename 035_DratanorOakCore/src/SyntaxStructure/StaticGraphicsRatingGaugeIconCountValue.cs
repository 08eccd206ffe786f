/*
 * Supplies how many icons a rating gauge cell shows. The path's column and row keys locate the
 * cell in the static graphics customization. If that cell is a rating gauge, its IconCount is
 * returned with static formatting origin. Every other case defers to the chained resolver.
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

public sealed class StaticGraphicsRatingGaugeIconCountValue : ISyntaxPropertyValue<int>
{
    private readonly TableGraphicsCustomization _source;

    public StaticGraphicsRatingGaugeIconCountValue(TableGraphicsCustomization source)
    {
        _source = source;
    }

    public ITraceableValue<int> ResolveValue(ISyntaxAmbientContext ambientContext, ISyntaxChainedValueResolver<int> chainedProperty, ISyntaxPropertyCollection properties, ISyntaxCalculationResultCollection calculations)
    {
        ISyntaxNodePath path = chainedProperty.Path;

        StructureDimensionKey? columnKey = path.GetColumnKey();
        StructureDimensionKey? rowKey = path.GetRowKey();

        // The type pattern both filters and binds. Graphics of any other kind make the condition
        // false, so the count comes from the chain.
        if (columnKey.HasValue && rowKey.HasValue
            && _source.TryGetGraphics(new CellStructureKey(columnKey.Value, rowKey.Value), out IStaticCellGraphics? graphics)
            && graphics is RatingGaugeStaticCellGraphics ratingGauge)
        {
            // The configured count is returned as is, with no range check here.
            return TraceableValue.StaticFormatting(ratingGauge.IconCount);
        }

        // Non-gauge cells and paths without both keys inherit the count.
        return chainedProperty.ResolveContainer(ambientContext, calculations);
    }
}
