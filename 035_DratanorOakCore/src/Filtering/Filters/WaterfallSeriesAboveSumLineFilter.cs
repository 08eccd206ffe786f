/*
 * Targets waterfall series content above the sum line through a static DescendantsOfSelector
 * wrapping a WaterfallSeriesAboveSumLineSelector. Create is the only public factory and fixes the
 * name to "Above sum series"; WithFilterCore carries that name forward, and the serializer stores
 * it as member 1.
 */
using Dratanor.Library.Meta;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Selectors;
using Dratanor.Serialization.Composites;

namespace Dratanor.Oak.Core.Filtering.Filters;

/// <summary>
/// A filter that selects the nodes within waterfall series that lie above the sum line.
/// </summary>
public class WaterfallSeriesAboveSumLineFilter : IFilter, ISyntaxFilter
{
    public static WaterfallSeriesAboveSumLineFilter Create()
    {
        return new WaterfallSeriesAboveSumLineFilter(FilterCore.Default, "Above sum series");
    }

    private WaterfallSeriesAboveSumLineFilter(FilterCore filterCore, string name)
    {
        // Both arguments are null-checked, so WithFilterCore(null) throws ArgumentNullException
        // and no null name can be stored through the constructor.
        FilterCore = filterCore ?? throw new ArgumentNullException(nameof(filterCore));
        Name = name ?? throw new ArgumentNullException(nameof(name));
    }

    public FilterCore FilterCore { get; }

    public AbstractIcons Icon => AbstractIcons.GraphChartColumn;

    public FilterKind Kind => FilterKind.Series;

    public string Name { get; }

    // This filter's selector is reusable and immutable.
    private static readonly DescendantsOfSelector s_selector = new(new WaterfallSeriesAboveSumLineSelector());

    /// <summary>
    /// Static selector shared by all instances, independent of Name and FilterCore.
    /// </summary>
    public ISyntaxNodeSelector GetSelector() => s_selector;

    public bool IsDataEqual(IFilter other)
    {
        if (ReferenceEquals(this, other))
        {
            return true;
        }

        if (other is not WaterfallSeriesAboveSumLineFilter filter)
        {
            return false;
        }

        // Name takes no part in equality: two filters with equal cores but different names count
        // as equal.
        return FilterCore.IsDataEqual(filter.FilterCore);
    }

    public IFilter WithFilterCore(FilterCore filterCore)
    {
        return new WaterfallSeriesAboveSumLineFilter(filterCore, Name);
    }

    public sealed class Serializer : CompositeSerializer<WaterfallSeriesAboveSumLineFilter>
    {
        protected override void Configure()
        {
            SkipConstructor = true;
            RegisterMember<FilterCore>(0, nameof(FilterCore));
            RegisterMember<string>(1, nameof(Name));
        }
    }
}
