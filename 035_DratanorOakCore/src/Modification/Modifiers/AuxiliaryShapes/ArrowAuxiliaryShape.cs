/*
 * Defines an arrow auxiliary shape as an immutable record running between two interaction points,
 * with a cap style at each end, a key and a render position. Each edit (reversing, nudging,
 * re-keying, moving to another layer) returns a modified copy made with `with`. CreateNode turns
 * the record into a single syntax node carrying an arrow annotation. The nested Serializer gives
 * each member a fixed numeric slot and default values for the later slots.
 */
using System.Numerics;
using Dratanor.Data.Infrastructure;
using Dratanor.Oak.Core.PlotRendering;
using Dratanor.Oak.Core.PlotRendering.Modules;
using Dratanor.Oak.Core.Plotting;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using Dratanor.Oak.Core.SyntaxStructure.Annotations.AuxiliaryShapes;
using Dratanor.Serialization.Composites;

namespace Dratanor.Oak.Core.Modification.Modifiers.AuxiliaryShapes;

public sealed record ArrowAuxiliaryShape(
    IAuxiliaryShapeInteractionPoint From,
    IAuxiliaryShapeInteractionPoint To,
    CapStyle StartCap,
    CapStyle EndCap,
    AuxiliaryShapeKey Key,
    RenderPosition RenderPosition) : IInvertibleAuxiliaryShape
{
    public AuxiliaryShapeType ShapeType => AuxiliaryShapeType.Arrow;

    public SyntaxNode CreateNode(ISyntaxPackage package, PlotDefinitionProducer owner, ChartDirection chartDirection)
    {
        return new SyntaxNode(new ArrowAuxiliaryShapeAnnotation(From, To, StartCap, EndCap, Key, chartDirection,
            owner, RenderPosition));
    }

    IInvertibleAuxiliaryShape IInvertibleAuxiliaryShape.Invert()
    {
        return Invert();
    }

    public ArrowAuxiliaryShape Invert()
    {
        // Only the endpoints swap; StartCap and EndCap stay where they are, so an arrow with
        // ArrowAtTip on EndCap now points from the old To back to the old From.
        return this with { From = To, To = From };
    }

    public bool IsDataEqual(IAuxiliaryShape other)
    {
        // Record equality compares every positional member, including Key and RenderPosition, so
        // two arrows with identical geometry but different keys are not data-equal.
        return other is ArrowAuxiliaryShape shape && this == shape;
    }

    public IAuxiliaryShape Nudge(Vector2 delta)
    {
        // Only absolute points move; any other kind of interaction point is kept as is. For
        // example, From at (10, 5) with delta (2, -1) becomes (12, 4), while a non-absolute To
        // stays unchanged.
        var from = From is AbsolutePositionInteractionPoint from1
            ? new AbsolutePositionInteractionPoint(from1.Position + delta)
            : From;
        var to = To is AbsolutePositionInteractionPoint to1
            ? new AbsolutePositionInteractionPoint(to1.Position + delta)
            : To;

        return this with { From = from, To = to };
    }

    public IAuxiliaryShape WithKey(AuxiliaryShapeKey key)
    {
        return this with { Key = key };
    }

    public IAuxiliaryShape WithRenderPosition(RenderPosition renderPosition)
    {
        return this with { RenderPosition = renderPosition };
    }

    public sealed class Serializer : CompositeSerializer<ArrowAuxiliaryShape>
    {
        protected override void Configure()
        {
            SkipConstructor = true;
            // Migrate refers to members by these indexes, so its slot numbers must match the ones
            // registered here.
            RegisterMember<AuxiliaryShapeKey>(0, "Key");
            RegisterMember<IAuxiliaryShapeInteractionPoint>(1, "From");
            RegisterMember<IAuxiliaryShapeInteractionPoint>(2, "To");
            RegisterMember<CapStyle>(3, "StartCap");
            RegisterMember<CapStyle>(4, "EndCap");
            RegisterMember<RenderPosition>(5, "RenderPosition");
        }

        protected override void Migrate(IMigrationMessage message)
        {
            // Slot 3 defaults to no start cap and slot 4 to an arrow tip at the end; slot 5
            // defaults to index 0 on the front layer.
            message.SetMigrationDefaultValue(3, CapStyle.None);
            message.SetMigrationDefaultValue(4, CapStyle.ArrowAtTip);
            message.SetMigrationDefaultValue(5, new RenderPosition(RenderLayer.Front, 0));
        }
    }
}
