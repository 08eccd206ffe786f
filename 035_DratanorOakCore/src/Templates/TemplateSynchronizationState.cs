namespace Dratanor.Oak.Core.Templates;

/// <summary>
/// Whether the template a page or page object came from has a newer version.
/// </summary>
public sealed record TemplateSynchronizationState(bool NewVersionAvailable);
