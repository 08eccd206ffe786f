/*
 * Exposes the shared template repository to code that needs templates.
 */
namespace Dratanor.Oak.Core.Content
{
    public interface IGlobalResources
    {
        TemplateRepository TemplateRepository { get; }
    }
}
