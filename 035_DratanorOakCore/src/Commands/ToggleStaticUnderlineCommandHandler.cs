/*
 * Handles the underline toggle for one selected table object, in the same way as the italic
 * handler. It looks up the table's selection entry by key and builds a text customization target
 * from it. It then runs a static underline process, with a value from ResolveNextValue, inside a
 * change process for that page object.
 */
using System;
using Dratanor.Analytics;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Behavior.Commands;
using Dratanor.Oak.Core.Behavior.Processes;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Evaluators;
using Dratanor.Oak.Core.Modification.Styling;
using Dratanor.Oak.Core.Processes.ProjectProcesses;
using Dratanor.Oak.Core.Processes.Selection;
using Dratanor.Oak.Core.SyntaxStructure;

namespace Dratanor.Oak.Core.Commands;

[VisualizeProgress]
[TrackMetric("d2a3f343-3aca-4ee7-8952-eb6cfb3456a4")]
[RequiredSelectedPageObjectQuantity(Quantifier.Equal, 1)]
[HasValidLicense]
public sealed partial class ToggleStaticUnderlineCommandHandler(ISelectionPipeline selectionPipeline) : ICommandHandler<ToggleUnderlineCommand, ICommandContext>
{
    private readonly ISelectionPipeline _selectionPipeline = selectionPipeline ?? throw new ArgumentNullException(nameof(selectionPipeline));

    public void Execute(ToggleUnderlineCommand command, ICommandContext ctx)
    {
        var key = command.PageObjectKey;

        var hit = _selectionPipeline.LastResult.FindPageObjectResult<TableObjectSelectionResult>(key);
        // If there is no table selection result for the key, the command returns without changing
        // anything.
        if (hit == null)
            return;

        var customizationTarget = StaticCustomizationTarget.CreateTextTarget(hit.SelectionTable);
        var tableResult = hit.TableObjectResult;

        // The next value depends on both the target and the table's current result.
        var process = new SetTableObjectStaticFontUnderlineProcess(ResolveNextValue(customizationTarget, tableResult), customizationTarget);

        ctx.Run(new ChangePageObjectProcess<TableObject>(command.PageObjectKey, process));
    }
}
