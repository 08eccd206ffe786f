/*
 * Selects value-axis content through one static AnySelector: nodes with a ValueAxisAnnotation,
 * plus nodes a DescendantsOfSelector reaches from ValueAxisLabelAnnotation nodes. The direct
 * branch tests ValueAxisAnnotation while the descendants branch starts from the label type, unlike
 * ValueAxisLabelFilter, which uses the label type in both. Instances carry only FilterCore, which
 * alone decides equality.
 */
using Dratanor.Library.Meta;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using Dratanor.Oak.Core.SyntaxStructure.Selectors;
using Dratanor.Serialization.Composites;

namespace Dratanor.Oak.Core.Filtering.Filters;

public sealed class ValueAxisFilter : IFilter, ISyntaxFilter
{
    public static ValueAxisFilter Default { get; } = new(FilterCore.Default);

    public ValueAxisFilter(FilterCore filterCore)
    {
        FilterCore = filterCore;
    }

    public FilterCore FilterCore { get; }

    public AbstractIcons Icon => AbstractIcons.FilterLabels;

    public FilterKind Kind => FilterKind.Domain;

    public string Name => "Value axis";

    // This filter's selector is reusable and immutable.
    private static readonly AnySelector s_selector = AnySelector.Create(
    [
        new AnnotationTypeSelector<ValueAxisAnnotation>(),
        new DescendantsOfSelector(new AnnotationTypeSelector<ValueAxisLabelAnnotation>())
    ]);

    /// <summary>
    /// Static selector, built once and shared, so no per-instance rebuild is needed after
    /// deserialization skips the constructor.
    /// </summary>
    public ISyntaxNodeSelector GetSelector() => s_selector;

    public bool IsDataEqual(IFilter other)
    {
        if (ReferenceEquals(this, other))
        {
            return true;
        }

        if (other is not ValueAxisFilter filter)
        {
            return false;
        }

        // Equality reduces to core settings because no other data is held.
        return FilterCore.IsDataEqual(filter.FilterCore);
    }

    public IFilter WithFilterCore(FilterCore filterCore)
    {
        return new ValueAxisFilter(filterCore);
    }

    public sealed class Serializer : CompositeSerializer<ValueAxisFilter>
    {
        protected override void Configure()
        {
            SkipConstructor = true;
            RegisterMember<FilterCore>(0, nameof(FilterCore));
        }
    }
}
