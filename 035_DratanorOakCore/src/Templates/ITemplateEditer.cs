/*
 * Reports whether a template can be edited and edits it asynchronously.
 */
namespace Dratanor.Oak.Core.Templates;

public interface ITemplateEditer
{
    bool CanEdit(ITemplate template);
    Task Edit(ITemplate template);
}
