namespace Dratanor.Oak.Core.Templates;

/// <summary>
/// A resolved Ark slide template.
/// </summary>
/// <param name="Pointer">The Ark slide pointer this template was resolved from.</param>
public sealed record ArkSlideTemplate(ArkTemplatePointer Pointer)
    : ITemplate
{
    /// <inheritdoc />
    public ITemplateKey Key => Pointer.Key;

    /// <summary>
    /// Explicit implementation keeps the public Pointer typed as ArkTemplatePointer.
    /// </summary>
    ITemplatePointer ITemplate.Pointer => Pointer;
}
