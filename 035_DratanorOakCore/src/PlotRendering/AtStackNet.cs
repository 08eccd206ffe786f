using Dratanor.Oak.Core.Tables;
using Dratanor.Serialization.Composites;

namespace Dratanor.Oak.Core.PlotRendering;

/// <summary>
/// Targets the net value (the sum of positive and negative parts) of the stack of a category.
/// </summary>
public sealed record AtStackNet(StructureDimensionKey Category) : ICategoryTarget
{
    public sealed class Serializer : CompositeSerializer<AtStackNet>
    {
        protected override void Configure()
        {
            SkipConstructor = true;
            RegisterMember<StructureDimensionKey>(0, nameof(Category));
        }
    }
}
