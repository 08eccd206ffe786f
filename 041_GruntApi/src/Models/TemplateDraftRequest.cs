/*
 * Body for DraftTemplateAsync, holding only the TemplateType.
 */
namespace Grunt.Api.Models;

public sealed record TemplateDraftRequest(TemplateType TemplateType);
