/*
 * Describes a domain filter for category axes whose selector matches nodes by
 * CategoryAxisAnnotation. One static selector serves every instance, and FilterCore is the only
 * per-instance value, used for equality, copying and serialization.
 */
using Dratanor.Data.Infrastructure;
using Dratanor.Library.Meta;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using Dratanor.Oak.Core.SyntaxStructure.Selectors;
using Dratanor.Serialization;
using Dratanor.Serialization.Composites;

namespace Dratanor.Oak.Core.Filtering.Filters;

public sealed class CategoryAxisFilter : IFilter
{
    public static CategoryAxisFilter Default { get; }
        = new(FilterCore.Default);

    /// <summary>
    /// This selector is not wrapped in DescendantsOfSelector, so matching uses the annotation
    /// selector on its own.
    /// </summary>
    readonly static AnnotationTypeSelector<CategoryAxisAnnotation> s_selector
        = new();

    /// <summary>
    /// The constructor is public, so a filter with any FilterCore can be built without going
    /// through Default.
    /// </summary>
    public CategoryAxisFilter(FilterCore filterCore)
    {
        FilterCore = filterCore;
    }

    public FilterCore FilterCore { get; }

    public AbstractIcons Icon
    {
        get => AbstractIcons.Label;
    }

    public FilterKind Kind
    {
        get => FilterKind.Domain;
    }

    public string Name
    {
        get => "Category axis";
    }

    public ISyntaxNodeSelector GetSelector() 
        => s_selector;

    public bool IsDataEqual(IFilter? other)
        => ReferenceEquals(this, other) 
        || other is CategoryAxisFilter td
        && FilterCore.IsDataEqual(td.FilterCore);

    public IFilter WithFilterCore(FilterCore filterCore)
        => new CategoryAxisFilter(filterCore);

    public sealed class Serializer : CompositeSerializer<CategoryAxisFilter>
    {
        protected override void Configure()
        {
            SkipConstructor = true;
            RegisterMember(0, nameof(FilterCore));
        }
    }
}
