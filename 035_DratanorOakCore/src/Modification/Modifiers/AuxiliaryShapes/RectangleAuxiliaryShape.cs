/*
 * An immutable record for a rectangle or textbox shape. CreateNode turns it into a small syntax
 * tree for a plot, and Nudge, WithKey and WithRenderPosition return changed copies through
 * with-expressions.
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

/// <summary>
/// A textbox or rectangle shape (ShapeType tells which) with text content placed at Position.
/// </summary>
public sealed record RectangleAuxiliaryShape(
    IAuxiliaryShapeInteractionPoint Position,
    AuxiliaryShapeKey Key,
    AuxiliaryShapeType ShapeType,
    Text Content,
    IAuxiliaryShapeSizeMode SizeMode,
    RenderPosition RenderPosition) : IAuxiliaryShape
{
    /// <summary>
    /// Builds three nodes from the bottom up: an empty text-flow node, a label node around it, and
    /// the shape node on top. Both inner nodes use InheritDataPointer.
    /// </summary>
    public SyntaxNode CreateNode(ISyntaxPackage package, PlotDefinitionProducer owner, ChartDirection chartDirection)
    {
        // Only AuxiliaryShapeType.Rectangle gives a rectangle annotation; every other shape type
        // becomes a textbox.
        ISyntaxNodeAnnotation annotation = ShapeType == AuxiliaryShapeType.Rectangle
            ? new RectangleAuxiliaryShapeAnnotation(Position, Key, chartDirection, owner, Content, SizeMode, RenderPosition)
            : new TextboxAuxiliaryShapeAnnotation(Position, Key, chartDirection, owner, Content, SizeMode, RenderPosition);
        var textFlowNode = SyntaxNode.Create(new TextFlowSyntaxAnnotation(owner, InheritDataPointer.Instance), []);
        var labelNode = SyntaxNode.Create(new AuxiliaryShapeLabelAnnotation(owner, InheritDataPointer.Instance), [textFlowNode]);

        return SyntaxNode.Create(annotation, [labelNode]);
    }

    public bool IsDataEqual(IAuxiliaryShape other)
    {
        // Content is compared by data over everything ContentConfig.All covers, while Position and
        // SizeMode use their own Equals.
        return other is RectangleAuxiliaryShape shape && Key == shape.Key && ShapeType == shape.ShapeType &&
               Position.Equals(shape.Position) && Content.IsDataEqual(shape.Content, ContentConfig.All) &&
               SizeMode.Equals(shape.SizeMode) && RenderPosition == shape.RenderPosition;
    }

    /// <summary>
    /// Example: an absolute position (10, 20) nudged by (5, -3) ends at (15, 17), with Key, Content
    /// and the rest copied unchanged.
    /// </summary>
    public IAuxiliaryShape Nudge(Vector2 delta)
    {
        // An anchored position is not moved.
        return Position is AbsolutePositionInteractionPoint absolute
            ? this with { Position = new AbsolutePositionInteractionPoint(absolute.Position + delta) }
            : this;
    }

    public IAuxiliaryShape WithKey(AuxiliaryShapeKey key)
    {
        return this with { Key = key };
    }

    public IAuxiliaryShape WithRenderPosition(RenderPosition renderPosition)
    {
        return this with { RenderPosition = renderPosition };
    }

    public sealed class Serializer : CompositeSerializer<RectangleAuxiliaryShape>
    {
        protected override void Configure()
        {
            SkipConstructor = true;
            // Names are given as strings and must match the record's property names; ids 0 to 5
            // follow the record's parameter order.
            RegisterMember<IAuxiliaryShapeInteractionPoint>(0, "Position");
            RegisterMember<AuxiliaryShapeKey>(1, "Key");
            RegisterMember<AuxiliaryShapeType>(2, "ShapeType");
            RegisterMember<Text>(3, "Content");
            RegisterMember<IAuxiliaryShapeSizeMode>(4, "SizeMode");
            RegisterMember<RenderPosition>(5, "RenderPosition");
        }
    }
}
