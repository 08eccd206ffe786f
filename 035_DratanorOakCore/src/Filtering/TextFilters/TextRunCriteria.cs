/*
 * Defines a data filter that selects single text runs and is marked obsolete. FilterCore is the
 * only serialized member, instances come from Default or WithFilterCore, and GetSelector returns a
 * single static selector shared by every instance.
 */
using Dratanor.Data.Infrastructure;
using Dratanor.Library.Meta;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Selectors;
using Dratanor.Serialization.Composites;

namespace Dratanor.Oak.Core.Filtering.TextFilters;

[Obsolete("Kept for backwards compatibility. Replaced by StringFilter.")]
public sealed class TextRunCriteria : IFilter, ISyntaxFilter
{
    /// <summary>
    /// FilterCore is member 0. Because SkipConstructor is set, instances created on load skip the
    /// constructor and its null check.
    /// </summary>
    public sealed class Serializer : CompositeSerializer<TextRunCriteria>
    {
        protected override void Configure()
        {
            SkipConstructor = true;

            RegisterMember<FilterCore>(0, nameof(FilterCore));
        }
    }

    #region Ctor

    private TextRunCriteria(FilterCore filterCore)
    {
        FilterCore = filterCore ?? throw new ArgumentNullException(nameof(filterCore));
    }

    #endregion Ctor

    #region Fields

    /// <summary>
    /// A single static selector serves every instance, since it depends on nothing in the filter.
    /// </summary>
    private static readonly SingleRunSelector<TextRun> s_selector = new();

    #endregion Fields

    #region Properties

    public FilterCore FilterCore { get; }
    public AbstractIcons Icon => AbstractIcons._formulabarIcon;
    public FilterKind Kind => FilterKind.Data;
    public string Name => "Data: Text";

    public static TextRunCriteria Default { get; } = new(FilterCore.Default);

    #endregion Properties

    #region Methods

    public ISyntaxNodeSelector GetSelector()
    {
        return s_selector;
    }

    /// <summary>
    /// Checks same-instance first, then requires another TextRunCriteria with data-equal
    /// FilterCore; other filter types are always unequal.
    /// </summary>
    public bool IsDataEqual(IFilter other)
    {
        if (ReferenceEquals(this, other))
        {
            return true;
        }

        if (other is not TextRunCriteria otherTextRunCriteria)
        {
            return false;
        }

        return FilterCore.IsDataEqual(otherTextRunCriteria.FilterCore);
    }

    /// <summary>
    /// Never changes this instance; it builds a new one, and a null core throws
    /// ArgumentNullException.
    /// </summary>
    public IFilter WithFilterCore(FilterCore filterCore)
    {
        return new TextRunCriteria(filterCore);
    }

    #endregion Methods
}
