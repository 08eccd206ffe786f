/*
 * Shows or hides the line of Gantt items by changing their line thickness instead of a visibility
 * flag. A thickness of 0 hides the line and 0.75 shows it. Unlike the label toggle, the target
 * given to Set is stored as is. UpdateState counts the line as shown when any matched node has a
 * thickness above zero. Both execute methods do nothing until Set has supplied a key and a target.
 */
using Dratanor.Library.Extensions;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Commands;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Modification.Styling;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Properties;
using Dratanor.Oak.UI.Services;
using Grunt.Sources;
using System.Linq;

namespace Dratanor.Oak.UI.ViewModels.ToolboxEdits.Properties;

public sealed class GanttMilestoneLineToggleVM : FloaterToggleVM<GanttObjectResult>, IInjectableViewModel
{
    private readonly IStatefulCommandHandlerContainer _commands;
    private PageObjectKey? _pageObjectKey;
    private IStaticCustomizationTarget? _target;

    public GanttMilestoneLineToggleVM(
        IResultInspector resultInspector,
        IStatefulCommandHandlerContainer commands)
        : base(resultInspector)
    {
        _commands = commands;

        TooltipEnabled = "Hide line";
        TooltipDisabled = "Show line";
    }

    protected override void ExecuteDisabled()
    {
        if (_pageObjectKey == null)
        {
            return;
        }

        if (_target == null)
        {
            return;
        }

        // Hiding writes a thickness of 0, so the earlier thickness is not kept.
        _commands
            .Bake(new SetGanttLineThicknessCommand(
                _pageObjectKey.Value,
                _target,
                0))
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

        // Showing always restores 0.75, whatever thickness the line had before it was hidden.
        _commands
            .Bake(new SetGanttLineThicknessCommand(
                _pageObjectKey.Value,
                _target,
                0.75))
            .Execute();
    }

    public void Set(
        PageObjectKey pageObjectKey,
        IStaticCustomizationTarget target)
    {
        _pageObjectKey = pageObjectKey;
        _target = target;

        Set(pageObjectKey);
    }

    protected override bool? UpdateState(GanttObjectResult pageObjectResult)
    {
        if (_target == null)
        {
            return null;
        }

        // Any matched thickness above zero, such as 0.75 or 2, reads as shown. If every match is
        // 0, or nothing matches, the result is false.
        return
            pageObjectResult
                .Package
                .FindBySelector(_target.GetSelector())
                .Select(x => pageObjectResult.Package.ResolveValue<double, LineThicknessProperty>(x))
                .Any(thickness => thickness.GreaterThan(0));
    }
}
