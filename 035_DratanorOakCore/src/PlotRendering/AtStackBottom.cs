using Dratanor.Oak.Core.Tables;
using Dratanor.Serialization.Composites;

namespace Dratanor.Oak.Core.PlotRendering;

/// <summary>
/// Targets the bottom of the stack of a category.
/// </summary>
public sealed record AtStackBottom(StructureDimensionKey Category) : ICategoryTarget
{
    public sealed class Serializer : CompositeSerializer<AtStackBottom>
    {
        protected override void Configure()
        {
            SkipConstructor = true;
            RegisterMember<StructureDimensionKey>(0, nameof(Category));
        }
    }
}
