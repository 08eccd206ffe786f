/*
 * Builds or applies a template predicate based on a search string.
 */
namespace Dratanor.Oak.Core.Templates;

public interface ITemplateSearchFunction
{
	Func<ITemplatePointer, bool> BuildFilter(string search);

	bool IsMatch(ITemplatePointer template, string search);
}
