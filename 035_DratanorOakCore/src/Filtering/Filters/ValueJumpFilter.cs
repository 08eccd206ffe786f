/*
 * Selects value-jump auxiliary nodes, stacked or clustered, through one static AnySelector over
 * the two annotation types; unlike the axis filters it has no DescendantsOfSelector branch. The
 * constructor is private, so instances come from Default, WithFilterCore or the serializer, and
 * their only data is FilterCore.
 */
using Dratanor.Library.Meta;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using Dratanor.Oak.Core.SyntaxStructure.Selectors;
using Dratanor.Serialization.Composites;

namespace Dratanor.Oak.Core.Filtering.Filters;

public class ValueJumpFilter : IFilter, ISyntaxFilter
{
    public static ValueJumpFilter Default { get; } = new(FilterCore.Default);

    private ValueJumpFilter(FilterCore filterCore)
    {
        FilterCore = filterCore;
    }

    public FilterCore FilterCore { get; }

    public AbstractIcons Icon => AbstractIcons.FilterLabels;

    public FilterKind Kind => FilterKind.Domain;

    public string Name => "Value jump";

    // This filter's selector is reusable and immutable.
    private static readonly AnySelector s_selector = AnySelector.Create(
    [
        new AnnotationTypeSelector<StackedValueJumpAuxiliaryAnnotation>(),
        new AnnotationTypeSelector<ClusteredValueJumpAuxiliaryAnnotation>()
    ]);

    /// <summary>
    /// Shared static selector, valid even on instances whose constructor was skipped.
    /// </summary>
    public ISyntaxNodeSelector GetSelector() => s_selector;

    public bool IsDataEqual(IFilter other)
    {
        if (ReferenceEquals(this, other))
        {
            return true;
        }

        if (other is not ValueJumpFilter filter)
        {
            return false;
        }

        // Core settings are the only data, so they alone decide equality.
        return FilterCore.IsDataEqual(filter.FilterCore);
    }

    public IFilter WithFilterCore(FilterCore filterCore)
    {
        return new ValueJumpFilter(filterCore);
    }

    public sealed class Serializer : CompositeSerializer<ValueJumpFilter>
    {
        protected override void Configure()
        {
            SkipConstructor = true;
            RegisterMember<FilterCore>(0, nameof(FilterCore));
        }
    }
}
