using Dratanor.Serialization.Composites;

namespace Dratanor.Oak.Core.Modification.Modifiers.AuxiliaryShapes;

/// <summary>
/// Where an auxiliary shape is drawn: in front of or behind the plot, and its order in that layer.
/// </summary>
public record struct RenderPosition(RenderLayer Layer, int Index)
{
    public sealed class Serializer : CompositeSerializer<RenderPosition>
    {
        protected override void Configure()
        {
            SkipConstructor = true;
            RegisterMember<RenderLayer>(0, nameof(Layer));
            RegisterMember<int>(1, nameof(Index));
        }
    }
}
