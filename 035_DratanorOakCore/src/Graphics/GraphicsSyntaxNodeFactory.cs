/*
 * Turns a cell's static graphics definition into a syntax-node tree, picking the annotation by the
 * definition's runtime type. Gauges hand node creation to their own definition and then get label
 * children according to gauge kind. Shapes and chevrons wrap a label node that holds a text flow.
 * Every node built here shares the same owner, and the data-bound ones share the caller's data
 * pointer.
 */
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using Dratanor.Oak.Core.SyntaxStructure.Calculations;
using Dratanor.Oak.Core.Chart;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Modification.Styling;

namespace Dratanor.Oak.Core.Graphics;

public static class GraphicsSyntaxNodeFactory
{
    public static SyntaxNode Create(IStaticCellGraphics graphics, ISyntaxNodeProducer owner, IDataPointer dataPointer,
        int zOrder = 0)
    {
        // Any graphics type without an arm here throws NotSupportedException. Rating gauges get a
        // fraction range of 0 to IconCount, so 5 icons gives a range of 0..5.
        return graphics switch
        {
            IconStaticCellGraphics => new SyntaxNode(new IconSyntaxAnnotation(owner, dataPointer)),

            HarveyBallStaticCellGraphics hb => new SyntaxNode(new HarveyBallSyntaxAnnotation(
                owner, new SimpleHarveyBallsCalculation(hb.Steps), dataPointer, zOrder)),

            FlagStaticCellGraphics flag => new SyntaxNode(new FlagSyntaxAnnotation(owner, dataPointer,
                ModableFlag.Simple(flag.FlagKey), false)),

            RatingGaugeStaticCellGraphics rating => new SyntaxNode(new RatingGaugeSyntaxAnnotation(
                owner, new FixedRangeFractionCalculation(0, rating.IconCount), dataPointer)),

            GaugeStaticCellGraphics gauge => CreateGaugeNode(gauge.Definition, owner, dataPointer, zOrder),

            ShapeStaticCellGraphics => new SyntaxNode(
                new ShapeSyntaxAnnotation(owner),
                new SyntaxNode(
                    new GraphicsLabelAnnotation(owner),
                    new SyntaxNode(new TextFlowSyntaxAnnotation(owner, dataPointer)))),

            ChevronStaticCellGraphics => new SyntaxNode(
                new ChevronSyntaxAnnotation(owner),
                new SyntaxNode(
                    new GraphicsLabelAnnotation(owner),
                    new SyntaxNode(new TextFlowSyntaxAnnotation(owner, dataPointer)))),

            _ => throw new NotSupportedException($"Unsupported graphics definition type: {graphics.GetType()}")
        };
    }

    /// <summary>
    /// Gauges always use a 0..1 fraction range, and the definition builds the base node. Bar
    /// gauges, and donut gauges with ShowLabel set, then get text children.
    /// </summary>
    private static SyntaxNode CreateGaugeNode(IGaugeDefinition definition, ISyntaxNodeProducer owner,
        IDataPointer dataPointer, int zOrder)
    {
        var node = definition.CreateSyntaxNode(
            owner, new FixedRangeFractionCalculation(0, 1), dataPointer, zOrder);
        return definition switch
        {
            BarGaugeDefinition bg => AddBarGaugeLabels(node, bg, owner, dataPointer),
            DonutGaugeDefinition dg when dg.ShowLabel => node.AddChild(new SyntaxNode(
                new TextFlowSyntaxAnnotation(owner, dataPointer))),
            _ => node
        };
    }

    private static SyntaxNode AddBarGaugeLabels(SyntaxNode node, BarGaugeDefinition definition,
        ISyntaxNodeProducer owner, IDataPointer dataPointer)
    {
        // With no label placement, the bare gauge node is returned without any text.
        if (definition.BarGaugeLabelPlacement is BarGaugeLabelPlacementNone)
        {
            return node;
        }

        // The node returned by AddChild is kept, so later additions and the return value build on
        // the node that already holds the label.
        node = node.AddChild(new SyntaxNode(
            new TextFlowSyntaxAnnotation(owner, dataPointer)));
        // Left and right follow placements add a second text flow wrapped in a graphics annotation
        // (flag true), next to the plain label.
        if (definition.BarGaugeLabelPlacement is BarGaugeLabelPlacementLeftFollow or BarGaugeLabelPlacementRightFollow)
        {
            node = node.AddChild(new SyntaxNode(
                new TextFlowGraphicsAnnotation(owner, true),
                new SyntaxNode(new TextFlowSyntaxAnnotation(owner, dataPointer))));
        }

        return node;
    }
}
