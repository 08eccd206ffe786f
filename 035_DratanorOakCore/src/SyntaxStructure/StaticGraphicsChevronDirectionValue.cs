/*
 * Supplies a cell's chevron direction from the table's static graphics customization, and
 * otherwise defers to the chained resolver. The path's column and row keys form a cell key. If
 * that cell holds chevron graphics, their direction is returned with static formatting origin.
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

public sealed class StaticGraphicsChevronDirectionValue : ISyntaxPropertyValue<ShapeDirection>
{
    private readonly TableGraphicsCustomization _source;

    public StaticGraphicsChevronDirectionValue(TableGraphicsCustomization source)
    {
        _source = source;
    }

    public ITraceableValue<ShapeDirection> ResolveValue(ISyntaxAmbientContext ambientContext, ISyntaxChainedValueResolver<ShapeDirection> chainedProperty, ISyntaxPropertyCollection properties, ISyntaxCalculationResultCollection calculations)
    {
        ISyntaxNodePath path = chainedProperty.Path;

        // Both keys must be present to address a cell. If either is missing, the lookup is skipped
        // and the chain decides.
        StructureDimensionKey? columnKey = path.GetColumnKey();
        StructureDimensionKey? rowKey = path.GetRowKey();

        if (columnKey.HasValue && rowKey.HasValue
            && _source.TryGetGraphics(new CellStructureKey(columnKey.Value, rowKey.Value), out IStaticCellGraphics? graphics)
            && graphics is ChevronStaticCellGraphics chevronGraphics)
        {
            return TraceableValue.StaticFormatting(chevronGraphics.Direction);
        }

        // Reached when the path has no full cell key, the cell has no graphics, or its graphics
        // are of another kind; the inherited value passes through unchanged.
        return chainedProperty.ResolveContainer(ambientContext, calculations);
    }
}
