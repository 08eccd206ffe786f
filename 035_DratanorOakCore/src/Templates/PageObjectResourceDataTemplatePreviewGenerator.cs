using System.Windows.Media;
using System.Windows.Media.Imaging;
using Dratanor.Oak.Core.DocumentModel;

namespace Dratanor.Oak.Core.Templates;

/// <summary>
/// The preview of a page object template: its page object drawn as the thumbnail generator draws stored templates,
/// scaled down to the width or height asked for (keeping its proportions when only one is given). The page's settings
/// change nothing, as the page object is drawn by itself.
/// </summary>
public sealed class PageObjectResourceDataTemplatePreviewGenerator : ITemplatePreviewGenerator<PageObjectResourceDataTemplate, PageSettings>
{
    private readonly IThumbnailGenerator _thumbnailGenerator;

    public PageObjectResourceDataTemplatePreviewGenerator(IThumbnailGenerator thumbnailGenerator)
    {
        _thumbnailGenerator = thumbnailGenerator ?? throw new ArgumentNullException(nameof(thumbnailGenerator));
    }

    public BitmapSource CreatePreview(PageObjectResourceDataTemplate template, PageSettings environment, int? decodePixelWidth = default, int? decodePixelHeight = default)
    {
        var preview = _thumbnailGenerator.GenerateThumbnail(template.ResourceData);
        if (decodePixelWidth is null && decodePixelHeight is null)
            return preview;

        var scaleX = decodePixelWidth is { } width ? (double)width / preview.PixelWidth : (double)decodePixelHeight!.Value / preview.PixelHeight;
        var scaleY = decodePixelHeight is { } height ? (double)height / preview.PixelHeight : scaleX;
        var scaled = new TransformedBitmap(preview, new ScaleTransform(scaleX, scaleY));
        scaled.Freeze();
        return scaled;
    }
}
