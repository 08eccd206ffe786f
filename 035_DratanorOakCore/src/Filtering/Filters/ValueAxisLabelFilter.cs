/*
 * Selects value-axis labels through one static AnySelector that accepts nodes carrying a
 * ValueAxisLabelAnnotation or reached by a DescendantsOfSelector from such nodes. Both branches
 * test the same annotation type, so matching depends on no instance data; each instance holds only
 * a FilterCore, which alone decides equality and is all that WithFilterCore and the serializer
 * carry.
 */
using Dratanor.Library.Meta;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using Dratanor.Oak.Core.SyntaxStructure.Selectors;
using Dratanor.Serialization.Composites;

namespace Dratanor.Oak.Core.Filtering.Filters;

public class ValueAxisLabelFilter : IFilter, ISyntaxFilter
{
    public static ValueAxisLabelFilter Default { get; } = new(FilterCore.Default);

    public ValueAxisLabelFilter(FilterCore filterCore)
    {
        FilterCore = filterCore;
    }

    public FilterCore FilterCore { get; }

    public AbstractIcons Icon => AbstractIcons.FilterLabels;

    public FilterKind Kind => FilterKind.Domain;

    public string Name => "Value axis label";

    // This filter's selector is reusable and immutable.
    private static readonly AnySelector s_selector = AnySelector.Create(
    [
        new AnnotationTypeSelector<ValueAxisLabelAnnotation>(),
        new DescendantsOfSelector(new AnnotationTypeSelector<ValueAxisLabelAnnotation>())
    ]);

    /// <summary>
    /// Returns the shared static selector, which needs no lazy rebuild when deserialization skips
    /// the constructor.
    /// </summary>
    public ISyntaxNodeSelector GetSelector() => s_selector;

    public bool IsDataEqual(IFilter other)
    {
        if (ReferenceEquals(this, other))
        {
            return true;
        }

        if (other is not ValueAxisLabelFilter filter)
        {
            return false;
        }

        return FilterCore.IsDataEqual(filter.FilterCore);
    }

    /// <summary>
    /// Copies rather than mutates, leaving Default intact.
    /// </summary>
    public IFilter WithFilterCore(FilterCore filterCore)
    {
        return new ValueAxisLabelFilter(filterCore);
    }

    public sealed class Serializer : CompositeSerializer<ValueAxisLabelFilter>
    {
        protected override void Configure()
        {
            SkipConstructor = true;
            RegisterMember<FilterCore>(0, nameof(FilterCore));
        }
    }
}
