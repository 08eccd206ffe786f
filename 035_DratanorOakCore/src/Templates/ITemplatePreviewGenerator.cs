namespace Dratanor.Oak.Core.Templates;

/// <summary>
/// Marks the preview generators that are registered for the factories to pick from.
/// </summary>
public interface ITemplatePreviewGenerator
{
}
