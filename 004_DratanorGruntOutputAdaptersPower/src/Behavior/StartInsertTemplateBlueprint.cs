/*
 * Describes the ribbon Template button, whose icon and screentip depend on the SdkFeatures license
 * capability. CreateHandler always bakes a StartRibbonFunctionalityCommand for the Template
 * functionality. The injected application state manager is re-queried on every read, so nothing
 * here caches the license state.
 */
using System;
using Dratanor.Grunt.OutputAdapters.PowerPoint.Ribbon;
using Dratanor.Oak.Core;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.UI.Behavior.Commands;
using Dratanor.WebApi.Models;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Behavior
{
  public sealed class StartInsertTemplateBlueprint : IPowerPointCommandHandlerBlueprint, IStatefulCommandHandlerFactory, IRibbonImageProvider, IRibbonScreentipProvider, IRibbonKeytipProvider
  {
    private readonly IApplicationStateManager _applicationStateManager;

    public StartInsertTemplateBlueprint(IApplicationStateManager applicationStateManager)
    {
      _applicationStateManager = applicationStateManager ?? throw new ArgumentNullException(nameof(applicationStateManager));
    }

    /// <summary>
    /// Example: without SdkFeatures, this returns InsertTemplateLocked and Screentip returns "Get
    /// templates with Pro license". With it, this returns InsertTemplate and "Insert Template".
    /// </summary>
    public Library.Meta.AbstractIcons Icon
      => _applicationStateManager.HasLicenseCapability(LicenseCapability.SdkFeatures) ? Library.Meta.AbstractIcons.InsertTemplate : Library.Meta.AbstractIcons.InsertTemplateLocked;

    public string Keytip => "IT";

    public string Name => "Template";

    public string Screentip
    {
      get
        => _applicationStateManager.HasLicenseCapability(LicenseCapability.SdkFeatures) ? "Insert Template" : "Get templates with Pro license";
    }

    /// <summary>
    /// Identical regardless of license; only the ribbon appearance varies.
    /// </summary>
    public IStatefulCommandHandler CreateHandler(StatefulCommandHandlerFactoryArgs args)
      => args.Commands.Bake(new StartRibbonFunctionalityCommand(StartRibbonFunctionalityCommand.RibbonFunctionalities.Template));
  }
}
