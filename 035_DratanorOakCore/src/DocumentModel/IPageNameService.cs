namespace Dratanor.Oak.Core.DocumentModel
{
    /// <summary>
    /// Names and orders pages as the host shows them.
    /// </summary>
    public interface IPageNameService
    {
        /// <summary>
        /// The page's position in the host document; callers sort pages by it.
        /// </summary>
        int GetIndex(PageKey pageKey);

        string GetName(PageKey pageKey);
    }
}
