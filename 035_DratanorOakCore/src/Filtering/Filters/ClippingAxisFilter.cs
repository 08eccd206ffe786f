/*
 * Describes a domain filter for clipping axes, selecting nodes by ClippingAxisSyntaxAnnotation
 * through one static selector shared by every instance. Because the constructor is private,
 * Default (with a default FilterCore) and WithFilterCore are the only sources of instances.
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

public class ClippingAxisFilter : IFilter
{
    /// <summary>
    /// A bare annotation selector without DescendantsOfSelector, so matching rests on the
    /// annotation alone.
    /// </summary>
    private readonly static AnnotationTypeSelector<ClippingAxisSyntaxAnnotation> s_selector
        = new();

    public static ClippingAxisFilter Default { get; }
        = new(FilterCore.Default);

    private ClippingAxisFilter(FilterCore filterCore)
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
        get => "Clipping Axis";
    }

    public ISyntaxNodeSelector GetSelector() 
        => s_selector;

    /// <summary>
    /// Equal when it is the same instance, or the same type with a data-equal FilterCore; there is
    /// no other state to compare.
    /// </summary>
    public bool IsDataEqual(IFilter? other)
        => ReferenceEquals(this, other) 
        || other is ClippingAxisFilter td
        && FilterCore.IsDataEqual(td.FilterCore);

    public IFilter WithFilterCore(FilterCore filterCore)
        => new ClippingAxisFilter(filterCore);

    public sealed class Serializer : CompositeSerializer<ClippingAxisFilter>
    {
        protected override void Configure()
        {
            SkipConstructor = true;
            RegisterMember(0, nameof(FilterCore));
        }
    }
}
