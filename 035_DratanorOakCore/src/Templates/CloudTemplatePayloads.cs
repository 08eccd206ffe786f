using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.IO;

namespace Dratanor.Oak.Core.Templates;

/// <summary>
/// Raw download result for a cloud-hosted .pptx slide deck template: the cloud blob id plus
/// a lease on the locally cached file. Disposing the payload disposes the lease.
/// </summary>
public record CloudTemplatePptxPayload(string BlobId, IFileCacheLease Lease) : IDisposable
{
    /// <summary>
    /// The path is read through the lease, so it is only meaningful until the payload, and with it
    /// the lease, is disposed.
    /// </summary>
    public string FilePath => Lease.FilePath;

    /// <summary>
    /// The record owns the lease. A copy made with `with` shares the same lease, so disposing
    /// either copy releases it for both.
    /// </summary>
    public void Dispose() => Lease.Dispose();
}

/// <summary>
/// Raw download result for a cloud-hosted page definition template: the cloud blob id
/// plus the page-definition data.
/// </summary>
public record CloudTemplatePageObjectPayload(string BlobId, PageObjectResourceData Data);

/// <summary>
/// Raw download result for a cloud-hosted slide deck template: the cloud blob id
/// plus the slide-deck template data.
/// </summary>
public record CloudTemplateSlideDeckPayload(string BlobId, SlideDeckTemplateData Data);

/// <summary>
/// Raw download result for a cloud-hosted slide pointer template: the cloud blob id plus
/// the pointer template data.
/// </summary>
public record CloudTemplateSlidePointerPayload(string BlobId, SlidePointerTemplateData Data);

/// <summary>
/// Payload for a WebAssets project: the cloud blob id plus the project.
/// </summary>
public record WebAssetPayload(string BlobId, Project Project);
