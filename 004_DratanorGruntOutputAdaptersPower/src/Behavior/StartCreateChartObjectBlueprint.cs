/*
 * Describes the ribbon Chart button. Its icon and screentip follow the current license, but its
 * handler is always the same: a StartRibbonFunctionalityCommand for the Chart functionality. The
 * injected application state manager is the only state, and it is queried afresh on every property
 * read.
 */
using System;
using Dratanor.Grunt.OutputAdapters.PowerPoint.Ribbon;
using Dratanor.Oak.Core;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.UI.Behavior.Commands;
using Dratanor.WebApi.Models;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Behavior
{
  public sealed class StartCreateChartObjectBlueprint : IPowerPointCommandHandlerBlueprint, IStatefulCommandHandlerFactory, IRibbonImageProvider, IRibbonScreentipProvider, IRibbonKeytipProvider
  {
    private readonly IApplicationStateManager _applicationStateManager;

    public StartCreateChartObjectBlueprint(IApplicationStateManager applicationStateManager)
    {
      _applicationStateManager = applicationStateManager ?? throw new ArgumentNullException(nameof(applicationStateManager));
    }

    /// <summary>
    /// Without the SdkFeatures capability, this read yields InsertChartLocked and Screentip yields
    /// the Pro-license prompt. Neither result is cached, so a change in license shows on the next
    /// read.
    /// </summary>
    public Library.Meta.AbstractIcons Icon
      => _applicationStateManager.HasLicenseCapability(LicenseCapability.SdkFeatures) ? Library.Meta.AbstractIcons.InsertChart : Library.Meta.AbstractIcons.InsertChartLocked;

    public string Keytip => "IC";

    public string Name => "Chart";

    public string Screentip
    {
      get
        => _applicationStateManager.HasLicenseCapability(LicenseCapability.SdkFeatures) ? "Insert a Grunt Chart" : "Get Grunt charts with Pro license";
    }

    /// <summary>
    /// The handler does not depend on the license capability; only Icon and Screentip do.
    /// </summary>
    public IStatefulCommandHandler CreateHandler(StatefulCommandHandlerFactoryArgs args)
      => args.Commands.Bake(new StartRibbonFunctionalityCommand(StartRibbonFunctionalityCommand.RibbonFunctionalities.Chart));
  }
}
