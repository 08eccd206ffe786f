/*
 * Template record for one slide, chosen by index within a file; MetaData comes from a
 * metadata-bearing pointer, else MissingTemplateMetaData.
 */
namespace Dratanor.Oak.Core.Templates;

public sealed record PowerPointSlideTemplate(
    ITemplateKey Key,
    ITemplatePointer Pointer,
    string FilePath,
    int SlideIndex
) : ITemplate
{
    public ITemplateMetaData MetaData =>
        (Pointer as IMetaDataTemplatePointer)?.MetaData ?? new MissingTemplateMetaData();
}
