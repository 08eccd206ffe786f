/*
 * Describes a domain filter for auxiliary label annotations. It has no state beyond FilterCore, so
 * every instance returns the same static selector. Equality, copying and serialization therefore
 * depend on FilterCore alone.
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

public class AuxiliaryLabelFilter : IFilter
{
    /// <summary>
    /// Shared by all instances since the selection never varies. It wraps an annotation-type
    /// selector in DescendantsOfSelector, so matches are taken relative to nodes carrying
    /// AuxiliaryLabelAnnotation.
    /// </summary>
    private readonly static DescendantsOfSelector s_selector
        = new(new AnnotationTypeSelector<AuxiliaryLabelAnnotation>());

    public static AuxiliaryLabelFilter Default { get; }
        = new(FilterCore.Default);

    public AuxiliaryLabelFilter(FilterCore filterCore)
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
        get => "Annotation label";
    }

    public ISyntaxNodeSelector GetSelector() 
        => s_selector;

    /// <summary>
    /// Two filters are equal when they are the same instance, or both of this type with data-equal
    /// FilterCore values.
    /// </summary>
    public bool IsDataEqual(IFilter? other)
        => ReferenceEquals(this, other) 
        || other is AuxiliaryLabelFilter td
        && FilterCore.IsDataEqual(td.FilterCore);

    public IFilter WithFilterCore(FilterCore filterCore)
        => new AuxiliaryLabelFilter(filterCore);

    public sealed class Serializer : CompositeSerializer<AuxiliaryLabelFilter>
    {
        protected override void Configure()
        {
            SkipConstructor = true;
            RegisterMember(0, nameof(FilterCore));
        }
    }
}
