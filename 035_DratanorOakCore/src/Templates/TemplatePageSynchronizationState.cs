using System.Collections.Immutable;
using Dratanor.Oak.Core.DocumentModel;

namespace Dratanor.Oak.Core.Templates;

/// <summary>
/// The template state of a page and of the page objects on it; State is null while the page itself
/// is not connected to a template.
/// </summary>
public sealed record TemplatePageSynchronizationState(
    TemplateSynchronizationState? State,
    ImmutableDictionary<PageObjectKey, TemplateSynchronizationState> Objects)
{
    public static TemplatePageSynchronizationState Empty { get; } =
        new(null, ImmutableDictionary<PageObjectKey, TemplateSynchronizationState>.Empty);

    public TemplatePageSynchronizationState SetObject(PageObjectKey pageObjectKey, TemplateSynchronizationState state) =>
        this with { Objects = Objects.SetItem(pageObjectKey, state) };
}
