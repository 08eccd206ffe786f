/*
 * Changes the font weight of the selected text in a table object. The handler finds the table's
 * last selection result for the command's key and creates a static text target from the selection
 * table. ResolveNextValue gives the weight to apply, which runs as a TableObject change. Transform
 * and TransformBack convert between a weight and a bold flag. ToggleModifierBoldCommandHandler in
 * this document handles the same ToggleBoldCommand type.
 */
using Dratanor.Analytics;
using Dratanor.Library.Serializable.Typography;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Behavior.Processes;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Evaluators;
using Dratanor.Oak.Core.Modification.Styling;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.Processes.ProjectProcesses;
using Dratanor.Oak.Core.Processes.Selection;

namespace Dratanor.Oak.Core.Commands;

[VisualizeProgress]
[TrackMetric("526012ba-c94e-4cfb-80fe-93046c3afe66")]
[RequiredSelectedPageObjectQuantity(Quantifier.Equal, 1)]
[HasValidLicense]
public sealed partial class ToggleStaticBoldCommandHandler(ISelectionPipeline selectionPipeline) : ICommandHandler<ToggleBoldCommand, ICommandContext>
{
    private readonly ISelectionPipeline _selectionPipeline = selectionPipeline ?? throw new ArgumentNullException(nameof(selectionPipeline));

    /// <summary>
    /// A true flag maps to Bold and a false flag maps to Normal.
    /// </summary>
    private FontWeight TransformBack(bool state) => state ? FontWeights.Bold : FontWeights.Normal;

    /// <summary>
    /// Only exactly Bold counts as true. Any other weight, such as Normal or a heavier weight,
    /// gives false, and TransformBack would then turn it into Normal.
    /// </summary>
    private bool Transform(FontWeight input) => input == FontWeights.Bold;

    public void Execute(ToggleBoldCommand command, ICommandContext ctx)
    {
        // get the pageObjectKey
        var pageObjectKey = command.PageObjectKey;

        // get the selection result
        var selectionResult = _selectionPipeline.LastResult.FindPageObjectResult<TableObjectSelectionResult>(pageObjectKey);
        // With no table selection result for this key, the handler stops without running a
        // process.
        if (selectionResult is null) return;

        // get the selected target
        var target = StaticCustomizationTarget.CreateTextTarget(selectionResult.SelectionTable);

        // get selection result
        var tableResult = selectionResult.TableObjectResult;

        // get the next value
        var nextValue = ResolveNextValue(target, tableResult);

        // The weight process is wrapped in ChangePageObjectProcess so that it applies to the
        // TableObject with this key.
        ctx.Run(new ChangePageObjectProcess<TableObject>(pageObjectKey, new SetTableObjectStaticFontWeightProcess(nextValue, target)));
    }
}
