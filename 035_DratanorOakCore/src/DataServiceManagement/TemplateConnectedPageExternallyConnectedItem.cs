/*
 * Represents a page connected to a template as an externally connected item, with its state taken
 * from the template synchronizer's observation of that page.
 */
using System;
using System.Reactive;
using System.Reactive.Linq;
using Dratanor.Data.DataServices;
using Dratanor.Foundation;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Templates;

namespace Dratanor.Oak.Core.DataServiceManagement;

public class TemplateConnectedPageExternallyConnectedItem
    : IExternallyConnectedItem
{
    private readonly ITemplateSyncronizer _templateSyncronizer;

    public TemplateConnectedPageExternallyConnectedItem(PageKey pageKey, TemplateConnection templateConnection, ITemplateSyncronizer templateSyncronizer)
    {
        PageKey = pageKey;
        TemplateConnection = templateConnection;
        _templateSyncronizer = templateSyncronizer;
    }

    /// <summary>
    /// Template links report no exceptions: the stream emits one empty list and completes.
    /// </summary>
    public IObservable<FunctionalList<Exception>> Exceptions => Observable.Return(FunctionalList<Exception>.Empty);

    public IExternalConnection ExternalConnection
        => new TemplateExternalConnection(TemplateConnection.CollectionId);

    /// <summary>
    /// Concatenates the serialized page key with the template id, giving one key per page and
    /// template pair.
    /// </summary>
    public object Key => PageKey.ToSerializedString() + TemplateConnection.TemplateId;

    public PageKey PageKey { get; }

    /// <summary>
    /// Emits NewDataAvailable only when the page state says a newer template version exists; a null
    /// observation or null state counts as UpToDate.
    /// </summary>
    public IObservable<DataConnectionState> State => _templateSyncronizer.ObservePage(PageKey)
                                                                .Select(x => x?.State?.NewVersionAvailable is true
                                                                    ? DataConnectionState.NewDataAvailable
                                                                    : DataConnectionState.UpToDate);

    public TemplateConnection TemplateConnection { get; }
}
