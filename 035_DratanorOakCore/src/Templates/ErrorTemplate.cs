/*
 * Records a template that failed, keeping its key, pointer and exception.
 */
using System;

namespace Dratanor.Oak.Core.Templates;

public sealed record ErrorTemplate(ErrorTemplateKey Key, ITemplatePointer Pointer, Exception Exception)
    : ITemplate
{
    ITemplateKey ITemplate.Key => Key;
}
