/*
 * Describes the ribbon Visual Grid button. Icon and Screentip change with the license, while
 * CreateHandler always bakes a StartRibbonFunctionalityCommand for the VisualGrid functionality.
 * The application state manager is injected once and asked about SdkFeatures on each property
 * access.
 */
using System;
using Dratanor.Grunt.OutputAdapters.PowerPoint.Ribbon;
using Dratanor.Oak.Core;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.UI.Behavior.Commands;
using Dratanor.WebApi.Models;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Behavior
{
  public sealed class StartCreateVisualGridBlueprint : IPowerPointCommandHandlerBlueprint, IStatefulCommandHandlerFactory, IRibbonImageProvider, IRibbonScreentipProvider, IRibbonKeytipProvider
  {
    private readonly IApplicationStateManager _applicationStateManager;

    public StartCreateVisualGridBlueprint(IApplicationStateManager applicationStateManager)
    {
      _applicationStateManager = applicationStateManager ?? throw new ArgumentNullException(nameof(applicationStateManager));
    }

    /// <summary>
    /// Example: with SdkFeatures this gives InsertGrid and the screentip "Insert visual grid".
    /// Without it, this gives InsertGridLocked and the screentip "Get visual grid with Pro
    /// license".
    /// </summary>
    public Library.Meta.AbstractIcons Icon
      => _applicationStateManager.HasLicenseCapability(LicenseCapability.SdkFeatures) ? Library.Meta.AbstractIcons.InsertGrid : Library.Meta.AbstractIcons.InsertGridLocked;

    public string Keytip => "IV";

    public string Name => "Visual Grid";

    public string Screentip
    {
      get
        => _applicationStateManager.HasLicenseCapability(LicenseCapability.SdkFeatures) ? "Insert visual grid" : "Get visual grid with Pro license";
    }

    /// <summary>
    /// Built the same way whether or not the license capability is present.
    /// </summary>
    public IStatefulCommandHandler CreateHandler(StatefulCommandHandlerFactoryArgs args)
      => args.Commands.Bake(new StartRibbonFunctionalityCommand(StartRibbonFunctionalityCommand.RibbonFunctionalities.VisualGrid));
  }
}
