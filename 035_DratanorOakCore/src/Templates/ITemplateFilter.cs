/*
 * Decides whether a single template passes this filter.
 */
namespace Dratanor.Oak.Core.Templates;

public interface ITemplateFilter
{
	bool Accepts(ITemplate template);
}
