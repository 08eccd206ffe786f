/*
 * Describes a domain filter for CAGR annotations that matches nodes annotated with either the
 * stacked or the clustered auxiliary variant. The selector is built once into a static field and
 * shared. Instances differ only in FilterCore, and the private constructor leaves Default and
 * WithFilterCore as the ways to obtain one.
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

public class CagrFilter : IFilter
{
    static AnySelector CreateSelector()
    {
        // A node qualifies if either annotation type selector matches it. No DescendantsOfSelector
        // is added, so matching rests on the two annotation selectors alone.
        return AnySelector.Create([
            new AnnotationTypeSelector<StackedCagrAuxiliaryAnnotation>(),
            new AnnotationTypeSelector<ClusteredCagrAuxiliaryAnnotation>()
        ]);
    }

    readonly static AnySelector s_selector = CreateSelector();

    public static CagrFilter Default { get; } = new(FilterCore.Default);

    private CagrFilter(FilterCore filterCore)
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
        => "CAGR";

    public ISyntaxNodeSelector GetSelector() 
        => s_selector;

    public bool IsDataEqual(IFilter? other)
        => ReferenceEquals(this, other) 
        || other is CagrFilter td
        && FilterCore.IsDataEqual(td.FilterCore);

    public IFilter WithFilterCore(FilterCore filterCore)
        => new CagrFilter(filterCore);

    public sealed class Serializer : CompositeSerializer<CagrFilter>
    {
        protected override void Configure()
        {
            SkipConstructor = true;
            RegisterMember(0, nameof(FilterCore));
        }
    }
}
