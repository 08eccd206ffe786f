/*
 * Places a copy of a page object taken from resource data. The object is cloned, and its theme
 * resources are retargeted to the clone's key. A data-driven clone with a data service then has
 * its data-source key chosen from the embed and link options. The resulting object, service and
 * resources are passed on as a place-page-object command.
 */
using Dratanor.Data.DataServices;
using Dratanor.Data.Infrastructure;
using Dratanor.Foundation;
using Dratanor.WebApi.Models;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Cloning;
using Dratanor.Oak.Core.DataConnections;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Resources.ResourceItems;

namespace Dratanor.Oak.Core.Commands
{
  [RequiredLicenseCapability(LicenseCapability.EditData)]
  [AutoRegister(LifestyleType.Scoped, typeof(ICommandHandlerBase<InsertPageObjectFromResourceDataCommand, ICommandContext>), false, "CommandHandlers", null)]
  public sealed class InsertPageObjectFromResourceDataCommandHandler : ICommandHandler<InsertPageObjectFromResourceDataCommand, ICommandContext>
  {
    public InsertPageObjectFromResourceDataCommandHandler(IUniqueKeyGenerator<DataServiceKey> DataServiceKeyGenerator, IUniqueCloner<IPageObject> UniqueCloner)
    {
      dataServiceKeyGenerator = DataServiceKeyGenerator;
      uniqueCloner = UniqueCloner;
    }

    public void Execute(InsertPageObjectFromResourceDataCommand command, ICommandContext ctx)
    {
      var ds = command.PageObjectResourceData.DataService;
      var po = command.PageObjectResourceData.PageObject;
      var resources = command.PageObjectResourceData.Resources;
      // The clone gets its own key, which the retargeting step and the final command use instead
      // of the source object's key.
      var poClone = uniqueCloner.Clone(po);
      
      // Retargeting ties the theme resources to the clone rather than to the source object.
      resources = PageObjectThemeResource.RetargetAll(resources, poClone.Key);

      if (poClone is IDataDrivenPageObject dso && ds.HasValue)
      {
        var dsKey = ds.Value.Key;

        // Embed is checked first, so it takes precedence over the link option; with neither, the
        // original service and its key are kept.
        if (command.EmbedState is DataServiceEmbedState.Embed)
        {
          // The service's data is converted to embedded data and wrapped in a new embedded service
          // under a new key.
          EmbeddedData embeddedData = ds.Value.Data.ToEmbeddedData();
          dsKey = dataServiceKeyGenerator.GetNext();
          ds = EmbeddedDataService.Create(dsKey, embeddedData);
        }
        else if (command.LinkState is DataServiceLinkOptions.BreakLink)
        {
          // Breaking the link keeps the same service but gives it a new key.
          dsKey = dataServiceKeyGenerator.GetNext();
          ds = new Maybe<IDataService>(ds.Value.WithKey(dsKey));
        }

        // The clone is rebound to whichever key was chosen above.
        poClone = dso.WithDataSourceKey(dsKey);
      }

      var cmd = new PlacePageObjectCommand(poClone, ds, resources);
      ctx.Execute(cmd);
    }

    private IUniqueKeyGenerator<DataServiceKey> dataServiceKeyGenerator;
    private IUniqueCloner<IPageObject> uniqueCloner;
  }
}
