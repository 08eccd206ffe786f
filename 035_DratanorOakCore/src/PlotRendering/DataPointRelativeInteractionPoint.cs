/*
 * Records an interaction target and a callout offset direction as an auxiliary-shape interaction
 * point. Its serializer skips the constructor and registers both members by numeric tag.
 */
using Dratanor.Library.Geometry;
using Dratanor.Library.Serializable;
using Dratanor.Oak.Core.Enums;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Plotting;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Serialization.Composites;

namespace Dratanor.Oak.Core.PlotRendering;

public sealed record DataPointRelativeInteractionPoint(IInteractionTarget Target, CalloutOffsetDirection OffsetDirection) : IAuxiliaryShapeInteractionPoint
{
    public sealed class Serializer : CompositeSerializer<DataPointRelativeInteractionPoint>
    {
        /// <summary>
        /// Setup message with members.
        /// </summary>
        protected override void Configure()
        {
            base.SkipConstructor = true;
            // Tags 0 and 1 are the keys these members carry in serialized data.
            base.RegisterMember<IInteractionTarget>(0u, "Target");
            base.RegisterMember<CalloutOffsetDirection>(1u, "OffsetDirection");
        }
    }
}
