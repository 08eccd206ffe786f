/*
 * Defines a domain filter whose every instance returns the same GraphicsModeSelector, with
 * FilterCore as the only per-instance data. The class is marked with the Obsolete attribute.
 * Because its constructor is private, outside code gets instances only through Default and
 * WithFilterCore.
 */
using Dratanor.Library.Meta;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Selectors;
using Dratanor.Serialization.Composites;

namespace Dratanor.Oak.Core.Filtering.Filters;

[Obsolete("Kept for backwards compatibility. Removed/hidden as per #8248")]
public class GraphicsModeFilter : IFilter, ISyntaxFilter
{
    public static GraphicsModeFilter Default { get; } = new(FilterCore.Default);

    /// <summary>
    /// Private, so callers start from Default and derive variants with WithFilterCore.
    /// </summary>
    private GraphicsModeFilter(FilterCore filterCore)
    {
        FilterCore = filterCore;
    }

    public FilterCore FilterCore { get; }

    public AbstractIcons Icon => AbstractIcons.MilestonesList;
    public FilterKind Kind => FilterKind.Domain;
    public string Name => "Graphics";

    public ISyntaxNodeSelector GetSelector() => s_selector;

    public bool IsDataEqual(IFilter other)
    {
        if (ReferenceEquals(this, other)) return true;
        if (other is not GraphicsModeFilter g) return false;

        // Equal when the other filter is also this type and its FilterCore data match.
        return FilterCore.IsDataEqual(g.FilterCore);
    }

    public IFilter WithFilterCore(FilterCore filterCore) => new GraphicsModeFilter(filterCore);

    /// <summary>
    /// Created once and shared by every instance, since the selection does not depend on
    /// FilterCore.
    /// </summary>
    private static readonly GraphicsModeSelector s_selector
        = new GraphicsModeSelector();

    public sealed class Serializer : CompositeSerializer<GraphicsModeFilter>
    {
        protected override void Configure()
        {
            SkipConstructor = true;
            // Only FilterCore is written, at index 0.
            RegisterMember<FilterCore>(0, nameof(FilterCore));
        }
    }
}
