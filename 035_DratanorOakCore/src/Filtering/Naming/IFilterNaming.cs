using Dratanor.Oak.Core.DocumentModel;

namespace Dratanor.Oak.Core.Filtering.Naming;

/// <summary>
/// Names a filter for display, from the page object it filters.
/// </summary>
public interface IFilterNaming
{
    string Resolve(PageObjectKey pageObjectKey, IFilter filter);
}
