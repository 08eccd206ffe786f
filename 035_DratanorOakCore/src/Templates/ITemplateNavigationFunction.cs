/*
 * Builds or applies a template predicate based on the navigation filter.
 */
namespace Dratanor.Oak.Core.Templates;

public interface ITemplateNavigationFunction
{
	Func<ITemplatePointer, bool> BuildFilter(ITemplateNavigationFilter filter);

	bool IsMatch(ITemplatePointer template, ITemplateNavigationFilter filter);
}
