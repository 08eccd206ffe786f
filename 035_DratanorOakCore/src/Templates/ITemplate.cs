/*
 * A template identified by its key, together with its pointer.
 */
namespace Dratanor.Oak.Core.Templates;

public interface ITemplate
{
    ITemplateKey Key { get; }
    ITemplatePointer Pointer { get; }
}
