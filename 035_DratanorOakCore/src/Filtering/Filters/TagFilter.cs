/*
 * Matches syntax nodes carrying a given tag by delegating to a TagSelector built from TagKey. The
 * two Create overloads differ only in whether the core comes from a FilterKey or is the default;
 * the private constructor rejects a null core, so WithFilterCore(null) throws
 * ArgumentNullException. The filter is immutable, with WithKey and WithFilterCore returning
 * copies.
 */
using Dratanor.Serialization.Composites;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Selectors;
using Dratanor.Library.Meta;

namespace Dratanor.Oak.Core.Filtering.Filters;

/// <summary>
/// A filter that checks whether a node has a tag with the tag filter's key.
/// </summary>
public sealed class TagFilter : IFilter, ISyntaxFilter
{
    public static TagFilter Create(FilterKey filterKey, DocumentModel.TagKey tagKey)
    {
        return new TagFilter(tagKey, FilterCore.Create(filterKey));
    }

    public static TagFilter Create(DocumentModel.TagKey tagKey)
    {
        return new TagFilter(tagKey, FilterCore.Default);
    }

    private TagFilter(DocumentModel.TagKey tagKey, FilterCore filterCore)
    {
        TagKey = tagKey;
        FilterCore = filterCore ?? throw new ArgumentNullException(nameof(filterCore));

        _selector = new TagSelector(TagKey);
    }

    public FilterCore FilterCore { get; }

    private TagSelector _selector { get; set; }

    public AbstractIcons Icon => AbstractIcons.Tag;

    public FilterKind Kind => FilterKind.Structure;

    public string Name => "Tag";

    public DocumentModel.TagKey TagKey { get; }

    public ISyntaxNodeSelector GetSelector()
    {
        // Rebuilds the selector once for an instance whose constructor was skipped, as with
        // SkipConstructor during deserialization.
        return _selector ??= new TagSelector(TagKey);
    }

    public bool IsDataEqual(IFilter other)
    {
        if (ReferenceEquals(this, other))
        {
            return true;
        }

        // The type test and both comparisons sit in one expression; a non-TagFilter short-circuits
        // to false before any core is read.
        return other is TagFilter tagFilter && FilterCore.IsDataEqual(tagFilter.FilterCore)
            && TagKey.Equals(tagFilter.TagKey);
    }

    public IFilter WithFilterCore(FilterCore filterCore)
    {
        return new TagFilter(TagKey, filterCore);
    }

    public TagFilter WithKey(DocumentModel.TagKey tagKey)
    {
        return new TagFilter(tagKey, FilterCore);
    }

    public sealed class Serializer : CompositeSerializer<TagFilter>
    {
        protected override void Configure()
        {
            SkipConstructor = true;
            RegisterMember<FilterCore>(0, nameof(FilterCore));
            RegisterMember<DocumentModel.TagKey>(1, nameof(TagKey));
        }
    }
}
