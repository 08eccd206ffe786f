namespace Dratanor.Oak.Core.DocumentModel;

/// <summary>
/// Where a page stands in the host's document and the name it shows there; the output adapter
/// answers it for its slides.
/// </summary>
public interface IPageNameService
{
    int GetIndex(PageKey pageKey);

    string GetName(PageKey pageKey);
}
