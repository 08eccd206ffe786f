/*
 * Describes a domain filter that highlights series labels, meaning nodes annotated with
 * SeriesLabelAnnotation and everything below them. Its only state is FilterCore, which is all the
 * serializer stores. Its constructor is public, so callers may build one directly as well as
 * through Default.
 */
using Dratanor.Data.Infrastructure;
using Dratanor.Library.Meta;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using Dratanor.Oak.Core.SyntaxStructure.Selectors;
using Dratanor.Serialization.Composites;

namespace Dratanor.Oak.Core.Filtering.Filters;

public class SeriesLabelFilter : IFilter, IModifiableObject, ISyntaxFilter
{
    public SeriesLabelFilter(FilterCore filterCore)
    {
        FilterCore = filterCore;
    }

    public FilterCore FilterCore { get; }

    public AbstractIcons Icon => AbstractIcons.Highlight;

    public FilterKind Kind => FilterKind.Domain;

    public string Name => "Series label";

    /// <summary>
    /// One static AnySelector serves every instance. It matches the annotated node itself and,
    /// through DescendantsOfSelector, that node's descendants, so GetSelector needs no lazy rebuild
    /// after deserialization.
    /// </summary>
    private static readonly SyntaxStructure.Selectors.AnySelector s_selector = SyntaxStructure.Selectors.AnySelector.Create(
    [
        new AnnotationTypeSelector<SeriesLabelAnnotation>(),
        new DescendantsOfSelector(new AnnotationTypeSelector<SeriesLabelAnnotation>()), 
    ]);
    public ISyntaxNodeSelector GetSelector()
    {
        return s_selector;
    }

    public bool IsDataEqual(IFilter other)
    {
        if (ReferenceEquals(this, other)) return true;
        if (other is not SeriesLabelFilter that) return false;
        // With no other fields, any two instances whose FilterCore data match are equal.
        return FilterCore.IsDataEqual(that.FilterCore);
    }

    public IFilter WithFilterCore(FilterCore filterCore) => new SeriesLabelFilter(filterCore);


    #region Factories

    public static SeriesLabelFilter Default { get; } = new(FilterCore.Default);

    #endregion
    #region Serialization

    public sealed class Serializer : CompositeSerializer<SeriesLabelFilter>
    {
        protected override void Configure()
        {
            SkipConstructor = true;
            RegisterMember<FilterCore>(0, "FilterCore");
        }
    }

    #endregion
}
