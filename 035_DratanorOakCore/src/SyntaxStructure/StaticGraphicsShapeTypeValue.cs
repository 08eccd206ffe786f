/*
 * Supplies the shape type for a cell from its static graphics customization. When the cell's
 * graphics are shape graphics, their ShapeType is returned with static formatting origin.
 * Otherwise the chained resolver supplies the value.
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

public sealed class StaticGraphicsShapeTypeValue : ISyntaxPropertyValue<ShapeType>
{
    private readonly TableGraphicsCustomization _source;

    public StaticGraphicsShapeTypeValue(TableGraphicsCustomization source)
    {
        _source = source;
    }

    public ITraceableValue<ShapeType> ResolveValue(ISyntaxAmbientContext ambientContext, ISyntaxChainedValueResolver<ShapeType> chainedProperty, ISyntaxPropertyCollection properties, ISyntaxCalculationResultCollection calculations)
    {
        ISyntaxNodePath path = chainedProperty.Path;

        StructureDimensionKey? columnKey = path.GetColumnKey();
        StructureDimensionKey? rowKey = path.GetRowKey();

        // Requires both a column and a row key, a graphics entry for that cell, and that the entry
        // is shape graphics.
        if (columnKey.HasValue && rowKey.HasValue
            && _source.TryGetGraphics(new CellStructureKey(columnKey.Value, rowKey.Value), out IStaticCellGraphics? graphics)
            && graphics is ShapeStaticCellGraphics shapeGraphics)
        {
            // No origin comparison is made, so a configured shape type always wins over the
            // chained value for this cell.
            return TraceableValue.StaticFormatting(shapeGraphics.ShapeType);
        }

        // Reached for non-shape graphics, a missing entry, or an incomplete cell key.
        return chainedProperty.ResolveContainer(ambientContext, calculations);
    }
}
