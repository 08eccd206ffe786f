using Dratanor.Oak.Core.Tables;
using Dratanor.Serialization.Composites;

namespace Dratanor.Oak.Core.PlotRendering;

/// <summary>
/// Targets the zero line of the value axis at a category.
/// </summary>
public sealed record AtZero(StructureDimensionKey Category) : ICategoryTarget
{
    public sealed class Serializer : CompositeSerializer<AtZero>
    {
        protected override void Configure()
        {
            SkipConstructor = true;
            RegisterMember<StructureDimensionKey>(0, nameof(Category));
        }
    }
}
