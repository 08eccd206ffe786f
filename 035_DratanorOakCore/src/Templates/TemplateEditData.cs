using Grunt.Api.Models;

namespace Dratanor.Oak.Core.Templates;

/// <summary>
/// Data required to edit a template.
/// </summary>
/// <param name="TemplateType">Type of the template.</param>
/// <param name="CollectionId">Identifier of the collection.</param>
/// <param name="TemplateId">Identifier of the template.</param>
/// <param name="DisplayName">Full display name of the template.</param>
/// <param name="OriginalBlobId">Identifier of the binary blob corresponding to original template.</param>
public sealed record TemplateEditData(
    TemplateType TemplateType,
    string CollectionId,
    string TemplateId,
    string DisplayName,
    string OriginalBlobId);
