/*
 * Downloads, by slide id, either a slide template as a PPTX payload or its PNG thumbnail; both
 * calls accept a cancellation token.
 */
namespace Dratanor.Oak.Core.Templates;

public interface IArkTemplateService
{
	Task<CloudTemplatePptxPayload> DownloadSlideTemplateAsync(Guid slideId,
		CancellationToken cancellationToken);

	Task<CloudTemplatePngPayload> DownloadThumbnailAsync(Guid slideId,
		CancellationToken cancellationToken);
}
