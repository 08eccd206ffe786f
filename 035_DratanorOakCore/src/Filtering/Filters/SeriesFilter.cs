/*
 * Models a series filter that selects the content under any of a list of series keys and carries
 * its own display Name. The constructor rejects a null FilterCore and builds an AnySelector with
 * one descendants-of-series alternative per key. GetSelector rebuilds that selector when an
 * instance has none, for example one restored by the serializer. Both Create factories use the
 * default core, and WithSeries and WithFilterCore copy Name into the new instance.
 */
using System;
using System.Collections.Immutable;
using System.Linq;
using Dratanor.Data.Infrastructure;
using Dratanor.Library.Meta;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Selectors;
using Dratanor.Serialization.Composites;

namespace Dratanor.Oak.Core.Filtering.Filters;

public class SeriesFilter : IFilter, IModifiableObject, ISyntaxFilter
{
    private SeriesFilter(FilterCore filterCore, string name, ImmutableArray<SeriesKey> series)
    {
        FilterCore = filterCore ?? throw new ArgumentNullException(nameof(filterCore));
        Name = name;
        Series = series;
        _selector = CreateSelector(series);
    }

    #region Fields/Properties

    public FilterCore FilterCore { get; }

    private SyntaxStructure.Selectors.AnySelector _selector { get; set; }

    #endregion

    #region Methods

    public static SeriesFilter Create(ImmutableArray<SeriesKey> series)
    {
        // nameof(Series) yields the literal text "Series", which becomes the filter's display
        // name.
        return new SeriesFilter(FilterCore.Default, nameof(Series), series);
    }

    /// <summary>
    /// For keys [s1, s2] this yields Any(DescendantsOf(SpesificSeriesSelector(s1)),
    /// DescendantsOf(SpesificSeriesSelector(s2))). WithSeries passes through the constructor, so
    /// the selector always follows the current keys.
    /// </summary>
    private static SyntaxStructure.Selectors.AnySelector CreateSelector(ImmutableArray<SeriesKey> series)
    {
        return SyntaxStructure.Selectors.AnySelector.Create(
            series.Select(x => new DescendantsOfSelector(new SpesificSeriesSelector(x))));
    }

    public static SeriesFilter Create(SeriesKey key, string name)
    {
        // The collection expression [key] wraps the single key in a one-element ImmutableArray.
        return new SeriesFilter(FilterCore.Default, name, [key]);
    }

    #endregion

    #region IFilter Members

    public AbstractIcons Icon => AbstractIcons.Series;

    public FilterKind Kind => FilterKind.Series;
    public string Name { get; }
    
    /// <summary>Series of this data set that this filter filters</summary>
    public ImmutableArray<SeriesKey> Series { get; }

    public ISyntaxNodeSelector GetSelector()
    {
        return _selector ??= CreateSelector(Series);
    }

    #endregion

    #region IFilter<...> Members

    public bool IsDataEqual(IFilter other)
    {
        if (ReferenceEquals(this, other)) return true;

        if (other is not SeriesFilter that) return false;

        // Name is not compared, so two filters over the same series with different names are
        // data-equal. Series order matters because SequenceEqual is used.
        return FilterCore.IsDataEqual(that.FilterCore) && Series.SequenceEqual(that.Series);
    }

    #endregion

    #region IFilterCore<IFilterGeneric> Members

    /// <summary>
    ///     Transforms this filter by replacing the filter core with the given filter core.
    /// </summary>
    /// <param name="filterCore">The new filter core.</param>
    /// <returns>The new transformed filter.</returns>
    public IFilter WithFilterCore(FilterCore filterCore)
    {
        return new SeriesFilter(filterCore, Name, Series);
    }

    #endregion

    #region Modifications

    /// <summary>
    ///     Returns a new series filter based on the given one but with the given series keys.
    /// </summary>
    /// <param name="series">The series keys to use.</param>
    /// <returns>Newly created series filter.</returns>
    public SeriesFilter WithSeries(ImmutableArray<SeriesKey> series)
    {
        return new SeriesFilter(FilterCore, Name, series);
    }

    #endregion

    #region Serialization

    public sealed class Serializer : CompositeSerializer<SeriesFilter>
    {
        protected override void Configure()
        {
            SkipConstructor = true;
            RegisterMember<FilterCore>(0, "FilterCore");
            RegisterMember<string>(1, "Name");
            // Name is stored under its own index between the core and the series, so the display
            // name survives a round trip.
            RegisterMember<ImmutableArray<SeriesKey>>(2, "Series");
        }
    }

    #endregion
}
