using System.Windows.Media.Imaging;

namespace Dratanor.Oak.Core.Templates;

/// <summary>
/// Draws the preview of a template.
/// </summary>
public interface ITemplatePreviewGenerator<in TTemplate>
{
    BitmapSource CreatePreview(TTemplate template, int? decodePixelWidth = default, int? decodePixelHeight = default);
}
