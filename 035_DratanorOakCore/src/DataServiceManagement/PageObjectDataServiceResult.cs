/*
 * Immutable pairing of a page object key with the connected data service result it draws data
 * from.
 */
using Dratanor.Oak.Core.DocumentModel;

namespace Dratanor.Oak.Core.DataServiceManagement
{
    public sealed class PageObjectDataServiceResult(PageObjectKey pageObjectKey, IConnectedDataServiceResult dataServiceResult)
        : IPageObjectDataServiceResult
    {
        public PageObjectKey PageObjectKey { get; } = pageObjectKey;
        public IConnectedDataServiceResult DataServiceResult { get; } = dataServiceResult;
    }
}
