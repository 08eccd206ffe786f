/*
 * Builds or applies a template predicate based on the type filter.
 */
namespace Dratanor.Oak.Core.Templates;

public interface ITemplateFilterFunction
{
	Func<ITemplatePointer, bool> BuildFilter(TemplateTypeFilter templateTypeFilter);

	bool IsMatch(ITemplatePointer template, TemplateTypeFilter templateType);
}
