/*
 * Holds the current search term, publishes changes to it, and supports setting or clearing it.
 */
namespace Dratanor.Oak.Core.Templates;

public interface ITemplateSearchService
{
	string CurrentSearchTerm { get; }

	IObservable<string> SearchTerm { get; }

	void ClearSearch();

	void Search(string searchTerm);
}
