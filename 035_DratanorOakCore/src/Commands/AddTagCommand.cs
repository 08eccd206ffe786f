/*
 * Command describing a tag to add to a page object: the raw input text plus include and exclude
 * filter arrays. Only the text is null-checked; the filter arrays are stored as given, including
 * default arrays.
 */
using System.Collections.Immutable;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Filtering;

namespace Dratanor.Oak.Core.Commands;

public sealed class AddTagCommand
{
    public AddTagCommand(PageObjectKey pageObjectKey, string inputText, ImmutableArray<IFilter> includeFilters, ImmutableArray<IFilter> excludeFilters)
    {
        PageObjectKey = pageObjectKey;
        InputText = inputText ?? throw new ArgumentNullException(nameof(inputText));
        IncludeFilters = includeFilters;
        ExcludeFilters = excludeFilters;
    }

    public ImmutableArray<IFilter> ExcludeFilters { get; }

    public ImmutableArray<IFilter> IncludeFilters { get; }

    public string InputText { get; }

    public PageObjectKey PageObjectKey { get; }
}
