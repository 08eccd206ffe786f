/*
 * Creates an ITemplatePreviewGeneratorFactory through a single parameterless Create method.
 */
namespace Dratanor.Oak.Core.Templates
{
    public interface IContextTemplatePreviewGeneratorFactory
    {
        ITemplatePreviewGeneratorFactory Create();
    }
}
