/*
 * Holds two optional flags for changing template type filters.
 */
namespace Dratanor.Oak.Core.Templates;

public sealed record TemplateTypeFilterChange(bool? PageTemplates, bool? Grunts);
