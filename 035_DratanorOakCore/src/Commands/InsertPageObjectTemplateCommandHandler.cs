/*
 * Inserts a copy of a template page object: it clones the object, gives a data-driven clone a
 * fresh data-service key, and applies the same key to the data service. It then upgrades the clone
 * and retargets the theme resources to the clone's key. If asked, it clears the template
 * connection. Last, it hands the object, data service and resources to a placement command, on a
 * new page or on the active page. Each step reassigns clonedPageObject, so the object each With...
 * call returns is the one placed.
 */
using Dratanor.Analytics;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.WebApi.Models;
using Dratanor.Data.DataServices;
using Dratanor.Oak.Core.Upgrades;
using Dratanor.Oak.Core.Cloning;
using Dratanor.Foundation;
namespace Dratanor.Oak.Core.Commands;

[RequiredLicenseCapability(LicenseCapability.Create)]
[VisualizeProgress]
[TrackMetric("1f051855-4144-4ed7-ba3e-449a5e07d6e2")]
[AutoRegister(LifestyleType.Scoped, typeof(ICommandHandlerBase<InsertPageObjectTemplateCommand, ICommandContext>))]
public sealed class InsertPageObjectTemplateCommandHandler :
  ICommandHandler<InsertPageObjectTemplateCommand, ICommandContext>
{
  private readonly IUniqueCloner<IPageObject> _uniqueCloner;
  private readonly IPageObjectUpgrader _pageObjectUpgrader;
  private readonly IUniqueKeyGenerator<DataServiceKey> _dataServiceKeyGenerator;

  public InsertPageObjectTemplateCommandHandler(
    IUniqueCloner<IPageObject> UniqueCloner,
    IPageObjectUpgrader PageObjectGrader,
    IUniqueKeyGenerator<DataServiceKey> DataServiceKeyGenerator)
  {
    _uniqueCloner = UniqueCloner;
    _pageObjectUpgrader = PageObjectGrader;
    _dataServiceKeyGenerator = DataServiceKeyGenerator;
  }

  public void Execute(InsertPageObjectTemplateCommand command, ICommandContext ctx)
  {
    var maybeDataService = command.PageObjectResourceData.DataService;
    var pageObject = command.PageObjectResourceData.PageObject;
    var resources = command.PageObjectResourceData.Resources;

    // All later changes apply to this clone, not to the page object held in the command.
    var clonedPageObject = _uniqueCloner.Clone(pageObject);

    // Both conditions must hold. A data-driven clone with no data service keeps its source key,
    // and a data service next to a non-data-driven object is passed on with its original key.
    if (clonedPageObject is IDataDrivenPageObject dataDrivenPageObject && maybeDataService.HasValue)
    {
      var newDataServiceKey = _dataServiceKeyGenerator.GetNext();

      // One generated key goes to both the data service and the object's data source, so the two
      // still match after insertion.
      maybeDataService = new Maybe<IDataService>(maybeDataService.Value.WithKey(newDataServiceKey));

      clonedPageObject = dataDrivenPageObject.WithDataSourceKey(newDataServiceKey);
    }

    // Upgrade new page object
    clonedPageObject = _pageObjectUpgrader.Upgrade(clonedPageObject);

    // Retarget resources
    resources = Resources.ResourceItems.PageObjectThemeResource.RetargetAll(resources, clonedPageObject.Key);

    // The connection is cleared only when requested and when the object supports templates;
    // otherwise it stays.
    if (command.BreakTemplateConnection &&
        clonedPageObject is ITemplatablePageObject templatablePageObject)
    {
      // Break template connection
      clonedPageObject = templatablePageObject.WithTemplateConnection(null);
    }

    // Both branches pass the same object, data service and resources; only the placement command
    // type differs.
    if (command.PlaceOnSeperatePage)
    {
      // Create as new page
      ctx.Execute(new DirectPlacePageObjectCommand(clonedPageObject, maybeDataService, resources));
    }
    else
    {
      // Place on active page
      var placePageObjectCommand = new PlacePageObjectCommand(clonedPageObject, maybeDataService, resources);

      ctx.Execute(placePageObjectCommand);
    }
  }
}
