/*
 * Describes the Visual Insertion toggle on the ribbon. IsSet reads the improved-insertion flag
 * from the injected runtime settings on every access, and CreateHandler bakes a
 * ToggleImprovedInsertionCommand. Unlike the other toggles, this class does not implement
 * IRibbonKeytipProvider, so it supplies no keytip.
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
  public sealed class ToggleImprovedInsertionBlueprint : IPowerPointToggleCommandHandlerBlueprint, IPowerPointCommandHandlerBlueprint, IStatefulCommandHandlerFactory,
                                                         IRibbonImageProvider, IRibbonSupertipProvider, IRibbonScreentipProvider
  {
    private readonly IRuntimeSettings _runtimeSettings;

    public ToggleImprovedInsertionBlueprint(IRuntimeSettings runtimeSettings)
    {
      _runtimeSettings = runtimeSettings ?? throw new ArgumentNullException(nameof(runtimeSettings));
    }

    public Library.Meta.AbstractIcons Icon => Library.Meta.AbstractIcons.OverrideInsert;

    /// <summary>
    /// Not cached; each read reflects the settings object's current value.
    /// </summary>
    public bool IsSet => _runtimeSettings.IsImprovedInsertionEnabled;

    public string Name => "Visual Insertion";

    public string Screentip => "Turn Visual Insertion On/Off";

    /// <summary>
    /// A single line, with no PowerPointEnvironment.NewLine separator, unlike the other toggles'
    /// supertips.
    /// </summary>
    public string Supertip => "When pasting Grunts, Visual Insertion allows you to choose position and size before inserting - incl.snapping into placeholders.";

    public IStatefulCommandHandler CreateHandler(StatefulCommandHandlerFactoryArgs args)
      => args.Commands.Bake(new ToggleImprovedInsertionCommand());
  }
}
