/*
 * Pastes a page object by cloning it with a unique identity, retargeting its resources to the
 * clone's key, and choosing which data service to pair with it. Embed takes precedence over
 * breaking the link. Embedding snapshots the data into a new embedded service with a fresh key.
 * Breaking the link keeps the same service under a fresh key. Otherwise the original service is
 * shared. Placement itself is delegated by executing a PlacePageObjectCommand through the context.
 */
using Dratanor.Data.DataServices;
using Dratanor.Foundation;
using Dratanor.Oak.Core.Cloning;
using Dratanor.Oak.Core.DataConnections;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Behavior;
using System.Collections.Immutable;
using Dratanor.Oak.Core.Resources;
using Dratanor.Oak.Core.Resources.ResourceItems;
using Dratanor.WebApi.Models;
using Dratanor.Analytics;
using Dratanor.Data.Infrastructure;


namespace Dratanor.Oak.Core.Commands;

public sealed record PastePageObjectCommand(
    IPageObject PageObject, 
    Maybe<IDataService> DataService, 
    ImmutableArray<IResourceItem> Resources, 
    DataServiceEmbedState EmbedState, 
    DataServiceLinkOptions LinkState);

[TrackMetric("dceee81a-fac4-4da0-9490-9f2f50701169")]
[HasValidLicense]
[HasActivePage]
[VisualizeProgress]
[AutoRegister(LifestyleType.Scoped)]
public sealed class PastePageObjectCommandHandler(IUniqueCloner<IPageObject> UniqueCloner) 
        : ICommandHandler<PastePageObjectCommand, ICommandContext>
{
    private IUniqueCloner<IPageObject> _uniqueCloner = UniqueCloner;

    public void Execute(PastePageObjectCommand command, ICommandContext ctx)
    {
        IPageObject newPageObject = command.PageObject;
        Maybe<IDataService> dataService = command.DataService;

        // Cloning must come first because the resources below are retargeted to the clone's new
        // key, not the original one.
        newPageObject = _uniqueCloner.Clone(newPageObject);

        ImmutableArray<IResourceItem> resources = PageObjectThemeResource.RetargetAll(command.Resources, newPageObject.Key);

        // Objects that are not data-driven, or that have no service, skip this block, and whatever
        // service was supplied is still forwarded unchanged.
        if (newPageObject is IDataDrivenPageObject dataDrivenPageObject && dataService.HasValue)
        {
            if (command.EmbedState == DataServiceEmbedState.Embed)
            {
                EmbeddedData embeddedData = dataService.Value.Data.ToEmbeddedData();
                dataService = EmbeddedDataService.Create(DataServiceKey.CreateUnique(), embeddedData);
            }
            else if (command.LinkState == DataServiceLinkOptions.BreakLink)
            {
                dataService = new Maybe<IDataService>(dataService.Value.WithKey(DataServiceKey.CreateUnique()));
            }

            // Rebinding runs in every branch, so even a shared service is written back as the
            // object's data source key.
            newPageObject = dataDrivenPageObject.WithDataSourceKey(dataService.Value.Key);
        }

        PlacePageObjectCommand placePageObjectCommand = new(newPageObject, dataService, resources);

        // This uses the three-argument form, so no page key and no after-placement callback are
        // set.
        ctx.Execute(placePageObjectCommand);
    }
}
