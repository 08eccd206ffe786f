/*
 * Holds no data beyond FilterCore and hands every caller one static TextInParenthesisSelector. The
 * constructor is private, so instances come only from Default, WithFilterCore and the serializer.
 */
using Dratanor.Library.Meta;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Selectors;
using Dratanor.Serialization.Composites;

namespace Dratanor.Oak.Core.Filtering.Filters;

/// <summary>
/// A filter that checks whether a node has text in parentheses.
/// </summary>
public class TextInParenthesisFilter : IFilter, ISyntaxFilter
{
    public static TextInParenthesisFilter Default { get; } = new(FilterCore.Default);

    private TextInParenthesisFilter(FilterCore filterCore)
    {
        FilterCore = filterCore;
    }

    public FilterCore FilterCore { get; }

    public AbstractIcons Icon => AbstractIcons.Parentheses2;

    public FilterKind Kind => FilterKind.Data;

    public string Name => "Text in parenthesis";

    /// <summary>
    /// Static and shared, so it survives the constructor being skipped on deserialization and needs
    /// no lazy rebuild.
    /// </summary>
    private static readonly TextInParenthesisSelector s_selector = new();

    public ISyntaxNodeSelector GetSelector() => s_selector;

    public bool IsDataEqual(IFilter other)
    {
        if (ReferenceEquals(this, other))
        {
            return true;
        }

        if (other is not TextInParenthesisFilter filter)
        {
            return false;
        }

        // Equality rests only on the core settings, the filter's single data member.
        return FilterCore.IsDataEqual(filter.FilterCore);
    }

    /// <summary>
    /// Returns a new instance rather than mutating, keeping the shared Default unchanged.
    /// </summary>
    public IFilter WithFilterCore(FilterCore filterCore)
    {
        return new TextInParenthesisFilter(filterCore);
    }

    public sealed class Serializer : CompositeSerializer<TextInParenthesisFilter>
    {
        protected override void Configure()
        {
            SkipConstructor = true;
            RegisterMember<FilterCore>(0, nameof(FilterCore));
        }
    }
}
