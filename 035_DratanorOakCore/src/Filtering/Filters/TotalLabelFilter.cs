/*
 * Picks out total-label content: an AnySelector accepts a node that has a
 * TotalLabelSyntaxAnnotation or that a DescendantsOfSelector reaches from such a node. The
 * selector is static and shared; each instance holds only its FilterCore, which alone decides
 * equality.
 */
using Dratanor.Library.Meta;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using Dratanor.Oak.Core.SyntaxStructure.Selectors;
using Dratanor.Serialization.Composites;

namespace Dratanor.Oak.Core.Filtering.Filters;

public class TotalLabelFilter : IFilter, ISyntaxFilter
{
    /// <summary>
    /// Default uses the default core; since the selector is static, Default and every copy select
    /// the same nodes.
    /// </summary>
    public static TotalLabelFilter Default { get; } = new(FilterCore.Default);

    public TotalLabelFilter(FilterCore filterCore)
    {
        FilterCore = filterCore;
    }

    public FilterCore FilterCore { get; }

    public AbstractIcons Icon => AbstractIcons.FilterLabels;

    public FilterKind Kind => FilterKind.Domain;

    public string Name => "Total label";

    // This filter's selector is reusable and immutable.
    private static readonly AnySelector s_selector = AnySelector.Create(
    [
        new AnnotationTypeSelector<TotalLabelSyntaxAnnotation>(),
        new DescendantsOfSelector(new AnnotationTypeSelector<TotalLabelSyntaxAnnotation>())
    ]);

    /// <summary>
    /// The combined selector is built once at type initialization, so a deserialized instance whose
    /// constructor was skipped still returns it.
    /// </summary>
    public ISyntaxNodeSelector GetSelector() => s_selector;

    public bool IsDataEqual(IFilter other)
    {
        if (ReferenceEquals(this, other))
        {
            return true;
        }

        if (other is not TotalLabelFilter filter)
        {
            return false;
        }

        return FilterCore.IsDataEqual(filter.FilterCore);
    }

    public IFilter WithFilterCore(FilterCore filterCore)
    {
        return new TotalLabelFilter(filterCore);
    }

    public sealed class Serializer : CompositeSerializer<TotalLabelFilter>
    {
        protected override void Configure()
        {
            SkipConstructor = true;
            RegisterMember<FilterCore>(0, nameof(FilterCore));
        }
    }
}
