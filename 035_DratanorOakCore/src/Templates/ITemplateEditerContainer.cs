/*
 * Edits a template asynchronously, with no CanEdit check of its own.
 */
namespace Dratanor.Oak.Core.Templates;

public interface ITemplateEditerContainer
{
    Task Edit(ITemplate template);
}
