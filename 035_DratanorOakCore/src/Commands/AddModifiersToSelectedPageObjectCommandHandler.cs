/*
 * Resolves the current selection to a page object key and re-dispatches the work as an
 * add-modifiers command for that key. The handler itself changes nothing in the document.
 */
using Dratanor.Analytics;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Evaluators;
using Dratanor.Oak.Core.IO;
using Dratanor.Oak.Core.Processes.Selection;

namespace Dratanor.Oak.Core.Commands;

[VisualizeProgress]
[TrackMetric("58efa05a-4ada-4332-be81-5503b6c867b4")]
[RequiredSelectedPageObjectQuantity(Quantifier.Equal, 1)]
[HasValidLicense]
[AutoRegister(LifestyleType.Scoped, typeof(ICommandHandlerBase<AddModifiersToSelectedPageObjectCommand, ICommandContext>), false, "CommandHandlers", null)]
public class AddModifiersToSelectedPageObjectCommandHandler
    : ICommandHandler<AddModifiersToSelectedPageObjectCommand, ICommandContext>
{
    private readonly ISelectionPipeline _selectionPipeline;

    public AddModifiersToSelectedPageObjectCommandHandler(ISelectionPipeline selectionPipeline)
    {
        _selectionPipeline = selectionPipeline ?? throw new ArgumentNullException(nameof(selectionPipeline));
    }

    public void Execute(AddModifiersToSelectedPageObjectCommand command, ICommandContext ctx)
    {
        // Only the first selection in the pipeline's last result is used; the attribute above
        // declares that exactly one page object must be selected.
        IPageObjectSelectionResult? selectedResult = _selectionPipeline.LastResult.PageObjectSelections.FirstOrDefault();
        DocumentModel.PageObjectKey? selected = selectedResult?.PageObjectKey;

        // An empty selection list leaves the key null, which is reported as an invalid operation
        // instead of dispatching.
        if (!selected.HasValue)
        {
            throw new InvalidOperationException("Must have a PageObject selected");
        }

        ctx.Execute(new AddModifiersCommand(selected.Value, command.ModifierResourceData));
    }
}
