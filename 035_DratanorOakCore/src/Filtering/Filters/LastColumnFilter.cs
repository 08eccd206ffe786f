/*
 * A filter for the last column, listed under the Structure kind. Its only state is FilterCore, so
 * all instances return one static LastColumnSelector. The record's generated Equals compares
 * FilterCore and IsDataEqual reuses it, while the nested Serializer stores FilterCore alone under
 * key 0.
 */
using Dratanor.Library.Meta;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Selectors;
using Dratanor.Serialization.Composites;

namespace Dratanor.Oak.Core.Filtering.Filters;

public sealed record LastColumnFilter : IFilter, ISyntaxFilter
{
    private static readonly LastColumnSelector s_selector = new LastColumnSelector();

    private LastColumnFilter(FilterCore filterCore)
    {
        FilterCore = filterCore;
    }

    public static LastColumnFilter Default { get; } = new LastColumnFilter(FilterCore.Default);

    public FilterCore FilterCore { get; init; }

    public AbstractIcons Icon => AbstractIcons.StructureUse;

    public FilterKind Kind => FilterKind.Structure;

    public string Name => "Last column";

    public ISyntaxNodeSelector GetSelector()
    {
        return s_selector;
    }

    public bool IsDataEqual(IFilter other)
    {
        return Equals(other);
    }

    /// <summary>
    /// The with expression copies this record and replaces only FilterCore, so the original
    /// instance is left unchanged.
    /// </summary>
    public IFilter WithFilterCore(FilterCore filterCore)
    {
        return this with { FilterCore = filterCore };
    }

    public sealed class Serializer : CompositeSerializer<LastColumnFilter>
    {
        protected override void Configure()
        {
            SkipConstructor = true;
            RegisterMember<FilterCore>(0, nameof(FilterCore));
        }
    }
}
