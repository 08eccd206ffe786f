/*
 * Handles the italic toggle for one selected table object. It finds the table's entry for the
 * command's key in the latest selection result and builds a text customization target from the
 * selected table. It then runs a process that sets the static italic value chosen by
 * ResolveNextValue, wrapped in a change process for that page object.
 */
using System;
using Dratanor.Analytics;
using Dratanor.Library.Serializable.Typography;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Behavior.Commands;
using Dratanor.Oak.Core.Behavior.Processes;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Evaluators;
using Dratanor.Oak.Core.Modification.Styling;
using Dratanor.Oak.Core.Processes.ProjectProcesses;
using Dratanor.Oak.Core.Processes.Selection;

namespace Dratanor.Oak.Core.Commands;

[VisualizeProgress]
[TrackMetric("dbc1e3ef-9c66-4357-bdc1-659ead56b01f")]
[RequiredSelectedPageObjectQuantity(Quantifier.Equal, 1)]
[HasValidLicense]
public sealed partial class ToggleStaticItalicCommandHandler(ISelectionPipeline selectionPipeline) : ICommandHandler<ToggleItalicCommand, ICommandContext>
{
    /// <summary>
    /// Fails fast at construction, so Execute never meets a null pipeline.
    /// </summary>
    private readonly ISelectionPipeline _selectionPipeline = selectionPipeline ?? throw new ArgumentNullException(nameof(selectionPipeline));

    /// <summary>
    /// Maps a flag to a font style: true gives Italic, false gives Normal.
    /// </summary>
    private FontStyle TransformBack(bool state) => state ? FontStyles.Italic : FontStyles.Normal;

    /// <summary>
    /// Reverses TransformBack: only Italic yields true, and every other style yields false.
    /// </summary>
    private bool Transform(FontStyle input) => FontStyles.Italic == input;

    public void Execute(ToggleItalicCommand command, ICommandContext ctx)
    {
        var key = command.PageObjectKey;

        var hit = _selectionPipeline.LastResult.FindPageObjectResult<TableObjectSelectionResult>(key);
        // If the latest selection holds no table result for this key, the command does nothing and
        // runs no process.
        if (hit == null)
            return;

        var customizationTarget = StaticCustomizationTarget.CreateTextTarget(hit.SelectionTable);
        var tableResult = hit.TableObjectResult;

        var process = new SetTableObjectStaticFontItalicProcess(ResolveNextValue(customizationTarget, tableResult), customizationTarget);

        ctx.Run(new ChangePageObjectProcess<TableObject>(command.PageObjectKey, process));
    }
}
