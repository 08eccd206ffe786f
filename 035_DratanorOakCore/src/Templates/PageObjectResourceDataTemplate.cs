/*
 * Template pairing a pointer with page-object resource data; the pointer provides the key, and
 * metadata falls back to MissingTemplateMetaData.
 */
using Dratanor.Oak.Core.IO;

namespace Dratanor.Oak.Core.Templates;

public sealed record PageObjectResourceDataTemplate(
        ITemplatePointer Pointer,
        PageObjectResourceData ResourceData
        ) : ITemplate
{
    ITemplateKey ITemplate.Key => Pointer.Key;

    public ITemplateMetaData MetaData => Pointer is IMetaDataTemplatePointer m ? m.MetaData: new MissingTemplateMetaData();
}
