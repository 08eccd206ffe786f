/*
 * Represents a single page object connected to a template. It watches the whole page through the
 * template synchronizer and picks out this object's entry to derive its state.
 */
using System;
using System.Linq;
using System.Reactive;
using System.Reactive.Linq;
using Dratanor.Data.DataServices;
using Dratanor.Foundation;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Templates;

namespace Dratanor.Oak.Core.DataServiceManagement;

public class TemplateConnectedPageObjectExternallyConnectedItem
    : IExternallyConnectedItem
{
    private readonly ITemplateSyncronizer _templateSyncronizer;

    public TemplateConnectedPageObjectExternallyConnectedItem(PageKey pageKey, PageObjectKey pageObjectKey, TemplateConnection templateConnection, ITemplateSyncronizer templateSyncronizer)
    {
        PageKey = pageKey;
        PageObjectKey = pageObjectKey;
        TemplateConnection = templateConnection;
        _templateSyncronizer = templateSyncronizer;
    }

    public IObservable<FunctionalList<Exception>> Exceptions => Observable.Return(FunctionalList<Exception>.Empty);

    public IExternalConnection ExternalConnection
        => new TemplateExternalConnection(TemplateConnection.CollectionId);

    /// <summary>
    /// Built from the serialized page object key plus the template id, giving one key per object
    /// and template.
    /// </summary>
    public object Key => PageObjectKey.ToSerializedString() + TemplateConnection.TemplateId;

    public PageKey PageKey { get; }
    public PageObjectKey PageObjectKey { get; }

    /// <summary>
    /// Each page update is searched for this object's entry; no entry, no value or a null page
    /// gives UpToDate, and a stream that completes without any update yields a single UpToDate.
    /// </summary>
    public IObservable<DataConnectionState> State
        => _templateSyncronizer.ObservePage(PageKey)
                               .Select(x => x?.Objects.FirstOrDefault(x => x.Key == PageObjectKey))
                               .Select(x => x?.Value?.NewVersionAvailable is true
                                   ? DataConnectionState.NewDataAvailable
                                   : DataConnectionState.UpToDate)
                               .DefaultIfEmpty(DataConnectionState.UpToDate);

    public TemplateConnection TemplateConnection { get; }
}
