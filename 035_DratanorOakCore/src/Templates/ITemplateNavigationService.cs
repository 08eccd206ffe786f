/*
 * Publishes the navigation filter and accepts adjustments that change it.
 */
namespace Dratanor.Oak.Core.Templates;

public interface ITemplateNavigationService
{
	IObservable<ITemplateNavigationFilter> Navigation { get; }

	void UpdateNavigationFilter(ITemplateFilterAdjustment adjustment);
}
