/*
 * A slide template takes its metadata from its pointer when available, otherwise from a
 * missing-metadata object.
 */
namespace Dratanor.Oak.Core.Templates;

public sealed record PowerPointSlideDataTemplate(ITemplateKey Key, ITemplatePointer Pointer, int SlideIndex) : ITemplate
{
    public ITemplateMetaData MetaData => Pointer is IMetaDataTemplatePointer p ? p.MetaData : new MissingTemplateMetaData();
}
