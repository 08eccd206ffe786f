/*
 * Holds the current template source and derives adjusted navigation filters.
 */
namespace Dratanor.Oak.Core.Templates;

public interface ITemplateNavigationFilter
{
	ITemplateSourceCrate? CurrentSource { get; }

	ITemplateNavigationFilter WithAdjustment(ITemplateFilterAdjustment adjustment);
}
