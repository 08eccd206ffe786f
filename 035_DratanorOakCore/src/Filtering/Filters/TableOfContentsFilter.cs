/*
 * Wraps the table-of-contents object-type selector in one static DescendantsOfSelector shared by
 * every instance. The filter carries only its FilterCore, so equality and WithFilterCore concern
 * that alone.
 */
using Dratanor.Library.Meta;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Selectors;
using Dratanor.Serialization.Composites;

namespace Dratanor.Oak.Core.Filtering.Filters;

public sealed class TableOfContentsFilter : IFilter, ISyntaxFilter
{
    public static TableOfContentsFilter Default { get; } = new(FilterCore.Default);

    public TableOfContentsFilter(FilterCore filterCore)
    {
        FilterCore = filterCore;
    }

    public FilterCore FilterCore { get; }

    public AbstractIcons Icon => AbstractIcons.ColumnOutline;

    public FilterKind Kind => FilterKind.Structure;

    public string Name => "Table of contents";

    // This filter's selector is reusable and immutable.
    private static readonly DescendantsOfSelector s_selector = new(AgendaPageObjectTypeSelector.TableOfContent);

    /// <summary>
    /// Returning the static field needs no null guard, since static initialization does not depend
    /// on the instance constructor that deserialization skips.
    /// </summary>
    public ISyntaxNodeSelector GetSelector() => s_selector;

    public bool IsDataEqual(IFilter other)
    {
        if (ReferenceEquals(this, other))
        {
            return true;
        }

        if (other is not TableOfContentsFilter filter)
        {
            return false;
        }

        // With no other data, two instances are equal exactly when their core settings are.
        return FilterCore.IsDataEqual(filter.FilterCore);
    }

    public IFilter WithFilterCore(FilterCore filterCore)
    {
        return new TableOfContentsFilter(filterCore);
    }

    public sealed class Serializer : CompositeSerializer<TableOfContentsFilter>
    {
        protected override void Configure()
        {
            SkipConstructor = true;
            RegisterMember<FilterCore>(0, nameof(FilterCore));
        }
    }
}
