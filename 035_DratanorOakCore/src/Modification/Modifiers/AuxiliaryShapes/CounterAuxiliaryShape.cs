/*
 * Defines a counter auxiliary shape as an immutable record: a key, a center point, text content, a
 * render position and an insertion number. CreateNode builds a three-level syntax tree: the
 * counter annotation at the root, then a label node, then a text-flow node. The label and
 * text-flow annotations use InheritDataPointer.Instance. Edits return copies. The nested
 * Serializer registers five numbered members and supplies defaults for slots 3 and 4.
 */
using System.Numerics;
using Dratanor.Data.Infrastructure;
using Dratanor.Oak.Core.PlotRendering;
using Dratanor.Oak.Core.Plotting;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using Dratanor.Oak.Core.SyntaxStructure.Annotations.AuxiliaryShapes;
using Dratanor.Serialization.Composites;

namespace Dratanor.Oak.Core.Modification.Modifiers.AuxiliaryShapes;

public sealed record CounterAuxiliaryShape(
    AuxiliaryShapeKey Key,
    IAuxiliaryShapeInteractionPoint Center,
    Text Content,
    RenderPosition RenderPosition,
    uint InsertionNumber) : IAuxiliaryShape
{
    public AuxiliaryShapeType ShapeType => AuxiliaryShapeType.Counter;

    public SyntaxNode CreateNode(ISyntaxPackage package, PlotDefinitionProducer owner, ChartDirection chartDirection)
    {
        var counterAnnotation = new CounterAuxiliaryShapeAnnotation(Center, Key, Content, chartDirection, owner,
            RenderPosition, InsertionNumber);
        var labelAnnotation = new AuxiliaryShapeLabelAnnotation(owner, InheritDataPointer.Instance);
        var textFlowAnnotation = new TextFlowSyntaxAnnotation(owner, InheritDataPointer.Instance);

        // Children are built from the bottom up: the text flow is a leaf, the label wraps it, and
        // the counter wraps the label.
        var textFlowNode = SyntaxNode.Create(textFlowAnnotation, []);
        var labelNode = SyntaxNode.Create(labelAnnotation, [textFlowNode]);

        return SyntaxNode.Create(counterAnnotation, [labelNode]);
    }

    public bool IsDataEqual(IAuxiliaryShape other)
    {
        // Members are compared one by one instead of with record equality, so Content is compared
        // through Text.IsDataEqual with ContentConfig.All rather than through its own Equals.
        return other is CounterAuxiliaryShape shape && Key == shape.Key &&
               Center.Equals(shape.Center) && Content.IsDataEqual(shape.Content, ContentConfig.All) &&
               RenderPosition == shape.RenderPosition && InsertionNumber == shape.InsertionNumber;
    }

    public IAuxiliaryShape Nudge(Vector2 delta)
    {
        if (Center is not AbsolutePositionInteractionPoint absoluteCenter)
        {
            // Returns the same instance unchanged when the center is not an absolute position.
            return this;
        }

        var movedCenter = new AbsolutePositionInteractionPoint(absoluteCenter.Position + delta);
        return this with { Center = movedCenter };
    }

    public IAuxiliaryShape WithKey(AuxiliaryShapeKey key)
    {
        return this with { Key = key };
    }

    public IAuxiliaryShape WithRenderPosition(RenderPosition renderPosition)
    {
        return this with { RenderPosition = renderPosition };
    }

    public sealed class Serializer : CompositeSerializer<CounterAuxiliaryShape>
    {
        protected override void Configure()
        {
            SkipConstructor = true;
            // Migrate refers to members by these indexes, so its slot numbers must match the ones
            // registered here.
            RegisterMember<AuxiliaryShapeKey>(0, "Key");
            RegisterMember<IAuxiliaryShapeInteractionPoint>(1, "Center");
            RegisterMember<Text>(2, "Content");
            RegisterMember<RenderPosition>(3, "RenderPosition");
            RegisterMember<uint>(4, "InsertionNumber");
        }

        protected override void Migrate(IMigrationMessage message)
        {
            message.SetMigrationDefaultValue(3, new RenderPosition(RenderLayer.Front, 0));
            // The default insertion number is 0; the default render position is index 0 on the
            // front layer.
            message.SetMigrationDefaultValue(4, 0u);
        }
    }
}
