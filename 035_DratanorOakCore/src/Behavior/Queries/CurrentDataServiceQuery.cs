/*
 * Packages a result inspector and a page object key as a query whose result type is IDataService;
 * both values are fixed at construction.
 */
using Dratanor.Data.DataServices;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Processes;

namespace Dratanor.Oak.Core.Behavior.Queries;

public sealed class CurrentDataServiceQuery : IQuery<IDataService>
{
    public CurrentDataServiceQuery(IResultInspector resultInspector, PageObjectKey pageObjectKey)
    {
        // Arguments are stored as given, without null checks.
        ResultInspector = resultInspector;
        PageObjectKey = pageObjectKey;
    }

    public PageObjectKey PageObjectKey { get; }
    public IResultInspector ResultInspector { get; }
}
