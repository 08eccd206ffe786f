using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Modules;
namespace Dratanor.Oak.Core.Processes.ProjectProcesses;

/// <summary>
/// Puts a page object on a page whatever the page held before: it replaces the object under the
/// given key (the object's own key unless another is given), or is added after the page's objects
/// when the page has none under that key. Other pages pass through unchanged.
/// </summary>
public sealed class DictatePageObjectProcess : IProcess<Project, Project>
{
    private readonly PageKey _pageKey;
    private readonly IPageObject _pageObject;
    private readonly PageObjectKey _replacedKey;

    public DictatePageObjectProcess(PageKey pageKey, IPageObject pageObject)
        : this(pageKey, pageObject, pageObject.Key)
    {
    }

    public DictatePageObjectProcess(PageKey pageKey, IPageObject pageObject, PageObjectKey replacedKey)
    {
        _pageKey = pageKey;
        _pageObject = pageObject ?? throw new ArgumentNullException(nameof(pageObject));
        _replacedKey = replacedKey;
    }

    public Project Resolve(Project input)
    {
        return input.VisitPage(page =>
        {
            if (page.Key != _pageKey) return page;

            var index = page.Objects.IndexOf(page.Objects.FirstOrDefault(x => x.Key == _replacedKey));
            return page.WithObjects(index < 0 ? page.Objects.Add(_pageObject) : page.Objects.SetItem(index, _pageObject));
        });
    }
}
