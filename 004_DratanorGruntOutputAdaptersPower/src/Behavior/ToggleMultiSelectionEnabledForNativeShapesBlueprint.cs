/*
 * Describes the Smart selection toggle on the ribbon, with keytip TS. IsSet reads whether
 * multi-selection is enabled for native shapes from the injected runtime settings, and
 * CreateHandler bakes a ToggleMultiSelectionEnabledForNativeShapesCommand. The settings object is
 * the only state, read on every access, so the toggle shows the current value rather than one
 * captured at construction.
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
  public sealed class ToggleMultiSelectionEnabledForNativeShapesBlueprint : IPowerPointToggleCommandHandlerBlueprint, IPowerPointCommandHandlerBlueprint, IStatefulCommandHandlerFactory,
                                                                            IRibbonImageProvider, IRibbonSupertipProvider, IRibbonScreentipProvider, IRibbonKeytipProvider
  {
    private readonly IRuntimeSettings _runtimeSettings;

    public ToggleMultiSelectionEnabledForNativeShapesBlueprint(IRuntimeSettings runtimeSettings)
    {
      _runtimeSettings = runtimeSettings ?? throw new ArgumentNullException(nameof(runtimeSettings));
    }

    public Library.Meta.AbstractIcons Icon => Library.Meta.AbstractIcons.SelectionMode;

    /// <summary>
    /// Each read goes straight to the runtime settings; nothing is stored in the blueprint.
    /// </summary>
    public bool IsSet => _runtimeSettings.IsMultiSelectionEnabledForNativeShapes;

    public string Keytip => "TS";

    public string Name => "Smart selection";

    public string Screentip => "Turn Smart Selection On/Off";

    /// <summary>
    /// Two PowerPointEnvironment.NewLine values separate the description from the tip about
    /// pressing ESC, leaving a blank line between them.
    /// </summary>
    public string Supertip => "Smart selection overrides native selection with new features and a smoother workflow." + PowerPointEnvironment.NewLine + PowerPointEnvironment.NewLine + "Tip: Press ESC to disable for the current selection only.";

    public IStatefulCommandHandler CreateHandler(StatefulCommandHandlerFactoryArgs args)
      => args.Commands.Bake(new ToggleMultiSelectionEnabledForNativeShapesCommand());
  }
}
