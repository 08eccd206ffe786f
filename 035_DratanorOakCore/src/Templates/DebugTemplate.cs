namespace Dratanor.Oak.Core.Templates;

/// <summary>
/// A template for trying out the gallery: its previews are read from an image file.
/// </summary>
public sealed record DebugTemplate(ITemplateKey Key, ITemplatePointer Pointer, ITemplateMetaData MetaData, string PreviewFilepath)
    : ITemplate;
