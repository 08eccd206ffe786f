/*
 * Supplies the primary fill colour for cells drawn as Harvey balls. For such a cell the chained
 * value is kept when its origin is at least static formatting. Otherwise RGB (70, 70, 70) is
 * returned as static formatting. All other cells take the chained value as is.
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

public sealed class StaticGraphicsHarveyBallFillValue : ISyntaxPropertyValue<Color>
{
    private readonly TableGraphicsCustomization _source;

    public StaticGraphicsHarveyBallFillValue(TableGraphicsCustomization source)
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
            // Resolved first so that an explicit fill set at static formatting level or higher
            // overrides the built-in colour.
            ITraceableValue<Color> resolvedValue = chainedProperty.ResolveContainer(ambientContext, calculations);
            // For example, a value with an origin ordered below StaticFormatting yields RGB (70,
            // 70, 70), while a value at StaticFormatting or above is returned untouched.
            return resolvedValue.Origin >= PropertyOrigin.StaticFormatting
                ? resolvedValue
                : TraceableValue.StaticFormatting(Color.FromRgb(70, 70, 70));
        }

        // Cells without Harvey ball graphics never receive the default colour.
        return chainedProperty.ResolveContainer(ambientContext, calculations);
    }
}
