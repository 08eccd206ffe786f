/*
 * Defines a data filter that selects single DateTime runs, with its serializer. FilterCore is its
 * only state, instances come from Default or WithFilterCore, and GetSelector always returns the
 * same static selector.
 */
using Dratanor.Data.Infrastructure;
using Dratanor.Library.Meta;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Selectors;
using Dratanor.Serialization.Composites;

namespace Dratanor.Oak.Core.Filtering.TextFilters;

public sealed class DateTimeRunCriteria : IFilter, ISyntaxFilter
{
    /// <summary>
    /// FilterCore is stored as member 0. With SkipConstructor set, the constructor's null check is
    /// not what builds loaded instances.
    /// </summary>
    public sealed class Serializer : CompositeSerializer<DateTimeRunCriteria>
    {
        protected override void Configure()
        {
            SkipConstructor = true;

            RegisterMember<FilterCore>(0, nameof(FilterCore));
        }
    }

    #region Ctor

    private DateTimeRunCriteria(FilterCore filterCore)
    {
        FilterCore = filterCore ?? throw new ArgumentNullException(nameof(filterCore));
    }

    #endregion Ctor

    #region Fields

    /// <summary>
    /// One selector instance is reused for every filter of this type.
    /// </summary>
    private static readonly SingleRunSelector<DateTimeRun> s_selector = new();

    #endregion Fields

    #region Properties

    public FilterCore FilterCore { get; }
    public AbstractIcons Icon => AbstractIcons._fontformmenuIcon;
    public FilterKind Kind => FilterKind.Data;
    public string Name => "DateTimes";

    public static DateTimeRunCriteria Default { get; } = new(FilterCore.Default);

    #endregion Properties

    #region Methods

    public ISyntaxNodeSelector GetSelector()
    {
        return s_selector;
    }

    /// <summary>
    /// Same instance short-circuits to true; a different filter type is false; otherwise equality
    /// rests on FilterCore.IsDataEqual.
    /// </summary>
    public bool IsDataEqual(IFilter other)
    {
        if (ReferenceEquals(this, other))
        {
            return true;
        }

        if (other is not DateTimeRunCriteria otherDateTimeRunCriteria)
        {
            return false;
        }

        return FilterCore.IsDataEqual(otherDateTimeRunCriteria.FilterCore);
    }

    /// <summary>
    /// Builds a fresh filter with the given core; passing null throws ArgumentNullException.
    /// </summary>
    public IFilter WithFilterCore(FilterCore filterCore)
    {
        return new DateTimeRunCriteria(filterCore);
    }

    #endregion Methods
}
