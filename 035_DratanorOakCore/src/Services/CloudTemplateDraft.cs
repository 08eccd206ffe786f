using Grunt.Api.Models;

namespace Dratanor.Oak.Core.Services;

/// <summary>
/// A template version the cloud has reserved: where its content and thumbnail are to be uploaded
/// before it is published.
/// </summary>
public sealed record CloudTemplateDraft(
    string CollectionId,
    string TemplateId,
    string BlobId,
    TemplateType TemplateType,
    string SasUrl,
    string ThumbnailSasUrl);
