/*
 * Publishes the template type filter and applies changes to it.
 */
namespace Dratanor.Oak.Core.Templates;

public interface ITemplateTypeFilterService
{
	IObservable<TemplateTypeFilter> TemplateTypeFilter { get; }

	void UpdateTemplateTypeFilters(TemplateTypeFilterChange templateTypeFilterChange);
}
