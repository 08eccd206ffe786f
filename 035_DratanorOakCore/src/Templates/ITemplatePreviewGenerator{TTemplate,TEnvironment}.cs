using System.Windows.Media.Imaging;

namespace Dratanor.Oak.Core.Templates;

/// <summary>
/// Draws the preview of a template in a given environment, such as the page settings.
/// </summary>
public interface ITemplatePreviewGenerator<in TTemplate, in TEnvironment> : ITemplatePreviewGenerator
{
    BitmapSource CreatePreview(TTemplate template, TEnvironment environment, int? decodePixelWidth = default, int? decodePixelHeight = default);
}
