/*
 * Flags deciding whether page templates and Grunts pass the type filter.
 */
namespace Dratanor.Oak.Core.Templates;

public sealed record TemplateTypeFilter(bool PageTemplates, bool Grunts);
