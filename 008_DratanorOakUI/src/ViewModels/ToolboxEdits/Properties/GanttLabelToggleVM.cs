/*
 * Shows or hides the labels of Gantt brackets, milestones and processes. Set stores the page
 * object key and a target, then passes the key to the base Set. Before storing the target it
 * converts it to the matching label target, so the commands and the state lookup both address
 * labels rather than the shapes they belong to. UpdateState reports whether the labels are
 * visible. ExecuteEnabled and ExecuteDisabled issue a SetGanttLabelVisibilityCommand with true or
 * false, and both do nothing until Set has supplied a key and a target.
 */
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Commands;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Modification.Styling;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.SyntaxStructure;
using System.Linq;
using Dratanor.Oak.Core.SyntaxStructure.Properties;

namespace Dratanor.Oak.UI.ViewModels.ToolboxEdits.Properties;

public abstract class GanttLabelToggleVM : FloaterToggleVM<GanttObjectResult>
{
    private readonly IStatefulCommandHandlerContainer _commands;
    private PageObjectKey? _pageObjectKey;
    private IStaticCustomizationTarget? _target;

    public GanttLabelToggleVM(
        IResultInspector resultInspector,
        IStatefulCommandHandlerContainer commands)
        : base(resultInspector)
    {
        _commands = commands;

        TooltipEnabled = "Hide label";
        TooltipDisabled = "Show label";
    }

    /// <summary>
    /// Maps each shape target to the target for its label. A composite target is rebuilt by
    /// converting every member recursively, so a mixed selection of a bracket and a process becomes
    /// a composite of their two labels. Any other target is returned unchanged.
    /// </summary>
    private IStaticCustomizationTarget ConvertTarget(IStaticCustomizationTarget target)
    {
        if (target is GanttBracketCustomizationTarget bracketTarget)
        {
            return new GanttBracketLabelCustomizationTarget(bracketTarget.Key);
        }
        else if (target is GanttMilestoneCustomizationTarget milestoneTarget)
        {
            return new GanttMilestoneLabelCustomizationTarget(milestoneTarget.MilestoneKey);
        }
        else if (target is GanttProcessCustomizationTarget processTarget)
        {
            return new GanttProcessLabelCustomizationTarget(processTarget.ProcessKey);
        }
        else if (target is CompositeCustomizationTarget compositeTarget)
        {
            return CompositeCustomizationTarget.Create(compositeTarget.Targets.Select(
                    x => ConvertTarget(x)));
        }

        return target;
    }

    protected override void ExecuteDisabled()
    {
        // Both guards are needed because the fields stay null until Set runs.
        if (_pageObjectKey == null)
        {
            return;
        }

        if (_target == null)
        {
            return;
        }

        _commands
            .Bake(new SetGanttLabelVisibilityCommand(
                _pageObjectKey.Value,
                _target,
                false))
            .Execute();
    }

    protected override void ExecuteEnabled()
    {
        if (_pageObjectKey == null)
        {
            return;
        }

        if (_target == null)
        {
            return;
        }

        _commands
            .Bake(new SetGanttLabelVisibilityCommand(
                _pageObjectKey.Value,
                _target,
                true))
            .Execute();
    }

    public void Set(
        PageObjectKey pageObjectKey,
        IStaticCustomizationTarget target)
    {
        _pageObjectKey = pageObjectKey;
        // The stored target is the converted label target, not the one passed in.
        _target = ConvertTarget(target);

        Set(pageObjectKey);
    }

    protected override bool? UpdateState(GanttObjectResult pageObjectResult)
    {
        // With no target set, null is returned, meaning no state rather than on or off.
        if (_target == null)
        {
            return null;
        }

        // Reads as visible when at least one matched label resolves to visible, so a selection
        // with one shown and one hidden label counts as enabled. An empty match gives false.
        return pageObjectResult
            .Package
            .FindBySelector(_target.GetSelector())
            .Select(x => pageObjectResult.Package.ResolveValue<bool, VisibilityProperty>(x))
            .Any(x => x);
    }
}
