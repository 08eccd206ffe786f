/*
 * Holds how a chart is sorted: the sorting type, the direction and a special sort option that
 * defaults to None. Its serializer stores each of these three under a fixed numeric id.
 */
using Dratanor.Oak.Core.Tables;
using Dratanor.Serialization.Composites;

namespace Dratanor.Oak.Core.DocumentModel;

public sealed record ChartSortingDefinition(
    SortingType SortingType,
    SortingDirection Direction,
    SortBySpecial SortBySpecial = SortBySpecial.None)
{
    public sealed class Serializer : CompositeSerializer<ChartSortingDefinition>
    {
        protected override void Configure()
        {
            this.SkipConstructor = true;
            this.RegisterMember<SortingType>(0, "SortingType");
            this.RegisterMember<SortingDirection>(1, "Direction");
            this.RegisterMember<SortBySpecial>(2, "SortBySpecial");
        }
    }
}
