/*
 * Holds a single template repository, built from the given loader when the object is constructed.
 */
namespace Dratanor.Oak.Core.Content
{
    public sealed class GlobalResources : IGlobalResources
    {
        public GlobalResources(ITemplateLoader templateLoader)
        {
            this.TemplateRepository = new TemplateRepository(templateLoader);
        }

        public TemplateRepository TemplateRepository { get; }
    }
}
