/*
 * Describes the Grunt pasting toggle on the ribbon. IsSet mirrors the runtime setting for
 * overridden Excel pasting, and CreateHandler bakes a ToggleExcelPastingOverriddenCommand. The
 * blueprint holds no state beyond the injected settings object, so IsSet always reports the
 * settings object's current value rather than a cached copy. The label, screentip, supertip and
 * keytip GP are fixed strings.
 */
using System;
using Dratanor.Grunt.OutputAdapters.PowerPoint.Behavior.Commands;
using Dratanor.Grunt.OutputAdapters.PowerPoint.Ribbon;
using Dratanor.Oak.Core;
using Dratanor.Oak.Core.Behavior;
using Dratanor.PowerPoint.Augmentation;
using Dratanor.Grunt.OutputAdapters.PowerPoint.Commands;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Behavior
{
  public sealed class ToggleExcelPastingOverriddenBlueprint : IPowerPointToggleCommandHandlerBlueprint, IPowerPointCommandHandlerBlueprint, IStatefulCommandHandlerFactory,
                                                              IRibbonImageProvider, IRibbonSupertipProvider, IRibbonScreentipProvider, IRibbonKeytipProvider
  {
    private readonly IRuntimeSettings _runtimeSettings;

    public ToggleExcelPastingOverriddenBlueprint(IRuntimeSettings runtimeSettings)
    {
      _runtimeSettings = runtimeSettings ?? throw new ArgumentNullException(nameof(runtimeSettings));
    }

    public Library.Meta.AbstractIcons Icon => Library.Meta.AbstractIcons.OverridePaste;

    /// <summary>
    /// Reads through to the settings on every access, so the button state follows the setting
    /// without any extra bookkeeping here.
    /// </summary>
    public bool IsSet => _runtimeSettings.IsExcelPastingOverridden;

    public string Keytip => "GP";

    public string Name => "Grunt pasting";

    public string Screentip => "Turn Grunt Pasting On/Off";

    /// <summary>
    /// The two PowerPointEnvironment.NewLine values put a blank line between the description and
    /// the tip.
    /// </summary>
    public string Supertip => "Grunt pasting lets you paste in new Grunts directly from Excel." + PowerPointEnvironment.NewLine + PowerPointEnvironment.NewLine + "Tip: Copy data from Excel and paste with Ctrl + V to insert a new connected Grunt.";

    public IStatefulCommandHandler CreateHandler(StatefulCommandHandlerFactoryArgs args)
      => args.Commands.Bake(new ToggleExcelPastingOverriddenCommand());
  }
}
