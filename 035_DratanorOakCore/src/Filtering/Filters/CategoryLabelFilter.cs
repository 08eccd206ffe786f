/*
 * Describes a domain filter for category labels. Its static selector matches nodes carrying
 * CategoryLabelAnnotation as well as what DescendantsOfSelector finds beneath them. Since the
 * selection never changes, instances differ only in FilterCore, which alone drives equality,
 * WithFilterCore copies and serialization.
 */
using Dratanor.Data.Infrastructure;
using Dratanor.Library.Meta;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using Dratanor.Oak.Core.SyntaxStructure.Selectors;
using Dratanor.Serialization;
using Dratanor.Serialization.Composites;
using System.Collections.Immutable;

namespace Dratanor.Oak.Core.Filtering.Filters;

public class CategoryLabelFilter : IFilter
{
    /// <summary>
    /// Combining both selectors in AnySelector lets the filter pick up the label node itself along
    /// with nodes below it; either part matching is enough.
    /// </summary>
    readonly static AnySelector s_selector = AnySelector.Create([
        new AnnotationTypeSelector<CategoryLabelAnnotation>(),
        new DescendantsOfSelector(new AnnotationTypeSelector<CategoryLabelAnnotation>())
    ]);

    public static CategoryLabelFilter Default { get; }
        = new(FilterCore.Default);

    public CategoryLabelFilter(FilterCore filterCore)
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
        get => "Category label";
    }

    public ISyntaxNodeSelector GetSelector() 
        => s_selector;

    public bool IsDataEqual(IFilter? other)
        => ReferenceEquals(this, other) 
        || other is CategoryLabelFilter td
        && FilterCore.IsDataEqual(td.FilterCore);

    public IFilter WithFilterCore(FilterCore filterCore)
        => new CategoryLabelFilter(filterCore);

    public sealed class Serializer : CompositeSerializer<CategoryLabelFilter>
    {
        protected override void Configure()
        {
            SkipConstructor = true;
            RegisterMember(0, nameof(FilterCore));
        }
    }
}
