namespace Dratanor.Oak.Core.Templates;

/// <summary>
/// Hands out the preview generator for a kind of template.
/// </summary>
public interface ITemplatePreviewGeneratorFactory
{
    ITemplatePreviewGenerator<TTemplate> Create<TTemplate>();
}
