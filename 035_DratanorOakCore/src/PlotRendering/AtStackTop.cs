using Dratanor.Oak.Core.Tables;
using Dratanor.Serialization.Composites;

namespace Dratanor.Oak.Core.PlotRendering;

/// <summary>
/// Targets the top of the stack of a category.
/// </summary>
public sealed record AtStackTop(StructureDimensionKey Category) : ICategoryTarget
{
    public sealed class Serializer : CompositeSerializer<AtStackTop>
    {
        protected override void Configure()
        {
            SkipConstructor = true;
            RegisterMember<StructureDimensionKey>(0, nameof(Category));
        }
    }
}
