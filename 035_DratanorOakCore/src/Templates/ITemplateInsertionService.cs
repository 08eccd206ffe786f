/*
 * Synchronous entry point that inserts a single template.
 */
namespace Dratanor.Oak.Core.Templates;

public interface ITemplateInsertionService
{
    void InsertTemplate(ITemplate template);
}
