/*
 * Supplies the icon shown in a cell from its static graphics customization. Icon graphics and
 * rating gauge graphics both carry an icon key. That key is turned into an IconDefinition through
 * the ambient context's external reference resolution. The resolved icon is returned with static
 * formatting origin. When no key exists or it resolves to null, the chained value is used.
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

public sealed class StaticGraphicsIconValue : ISyntaxPropertyValue<IconDefinition>
{
    private readonly TableGraphicsCustomization _source;

    public StaticGraphicsIconValue(TableGraphicsCustomization source)
    {
        _source = source;
    }

    public ITraceableValue<IconDefinition> ResolveValue(ISyntaxAmbientContext ambientContext, ISyntaxChainedValueResolver<IconDefinition> chainedProperty, ISyntaxPropertyCollection properties, ISyntaxCalculationResultCollection calculations)
    {
        ISyntaxNodePath path = chainedProperty.Path;

        StructureDimensionKey? columnKey = path.GetColumnKey();
        StructureDimensionKey? rowKey = path.GetRowKey();

        if (columnKey.HasValue && rowKey.HasValue
            && _source.TryGetGraphics(new CellStructureKey(columnKey.Value, rowKey.Value), out IStaticCellGraphics? graphics))
        {
            // Only these two graphics kinds name an icon. Any other kind yields no key, so the
            // cell falls through to the chain.
            IconKey? iconKey = graphics switch
            {
                IconStaticCellGraphics iconGraphics => iconGraphics.Icon,
                RatingGaugeStaticCellGraphics ratingGaugeGraphics => ratingGaugeGraphics.Icon,
                _ => null,
            };

            // The key is only an identifier. The ambient context maps it to the actual definition,
            // and that mapping may return null.
            IconDefinition? iconValue = iconKey.HasValue
                ? ambientContext.ResolveExternalReference<IconKey, IconDefinition>(iconKey.Value)
                : null;

            // A key that resolves to nothing is treated like no icon at all, rather than returning
            // a null static value.
            if (iconValue is not null)
            {
                return TraceableValue.StaticFormatting(iconValue);
            }
        }

        // Covers cells with no full key, no graphics, a graphics kind without an icon, or an
        // unresolvable icon key.
        return chainedProperty.ResolveContainer(ambientContext, calculations);
    }
}
