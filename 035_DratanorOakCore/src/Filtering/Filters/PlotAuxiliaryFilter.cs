/*
 * Describes a domain filter that highlights every syntax node carrying an annotation of the
 * auxiliary annotation interface type. Its only state is FilterCore. Instances are immutable:
 * WithFilterCore builds a new one, and the serializer stores only FilterCore.
 */
using Dratanor.Data.Infrastructure;
using Dratanor.Library.Meta;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using Dratanor.Oak.Core.SyntaxStructure.Selectors;
using Dratanor.Serialization.Composites;

namespace Dratanor.Oak.Core.Filtering.Filters;

public class PlotAuxiliaryFilter : IFilter, IModifiableObject, ISyntaxFilter
{
    private PlotAuxiliaryFilter(FilterCore filterCore)
    {
        FilterCore = filterCore;
    }

    public FilterCore FilterCore { get; }

    public AbstractIcons Icon => AbstractIcons.Highlight;

    public FilterKind Kind => FilterKind.Domain;

    public string Name => "Annotations";

    
    /// <summary>
    /// All instances share one selector because it depends on nothing per instance. It matches the
    /// annotated nodes themselves, with no DescendantsOfSelector around them.
    /// </summary>
    private static readonly SyntaxStructure.Selectors.AnnotationTypeSelector<IAuxiliarySyntaxAnnotation> s_selector = new AnnotationTypeSelector<IAuxiliarySyntaxAnnotation>();
    public ISyntaxNodeSelector GetSelector()
    {
        return s_selector;
    }

    public bool IsDataEqual(IFilter other)
    {
        if (ReferenceEquals(this, other)) return true;
        // A filter of any other type is never data-equal, even one that highlights auxiliaries by
        // key.
        if (other is not PlotAuxiliaryFilter that) return false;
        return FilterCore.IsDataEqual(that.FilterCore);
    }

    public IFilter WithFilterCore(FilterCore filterCore) => new PlotAuxiliaryFilter(filterCore);


    #region Factories

    public static PlotAuxiliaryFilter Default { get; } = new(FilterCore.Default);

    #endregion
    #region Serialization

    public sealed class Serializer : CompositeSerializer<PlotAuxiliaryFilter>
    {
        protected override void Configure()
        {
            SkipConstructor = true;
            RegisterMember<FilterCore>(0, "FilterCore");
        }
    }

    #endregion
}
