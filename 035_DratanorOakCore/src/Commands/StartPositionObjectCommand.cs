/*
 * Starts interactive positioning of a page object. When the last selection holds exactly one page
 * object, the handler has the UI handler run a PositionObjectUiOperation for that object's key;
 * any other count does nothing.
 */
using System;
using Dratanor.Analytics;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Processes.Selection;
using Dratanor.Oak.Core.Positioning;

namespace Dratanor.Oak.Core.Commands;

public record StartPositionObjectCommand();

[VisualizeProgress]
[TrackMetric("8297d20b-b871-46cd-8525-40ab5147aaf8")]
[SlotPositionsAvailable]
[AutoRegister(LifestyleType.Scoped, typeof(ICommandHandlerBase<StartPositionObjectCommand, ICommandContext>), false, "CommandHandlers", null)]
public sealed class StartPositionObjectCommandHandler : ICommandHandler<StartPositionObjectCommand, ICommandContext>
{
    private readonly ISelectionPipeline _selectionPipeline;
    private readonly IUIHandler _uiHandler;

    public StartPositionObjectCommandHandler(ISelectionPipeline selectionPipeline, IUIHandler uIHandler)
    {
        // Both dependencies are required, and a null argument throws at construction.
        _selectionPipeline = selectionPipeline ?? throw new ArgumentNullException(nameof(selectionPipeline));
        _uiHandler = uIHandler ?? throw new ArgumentNullException(nameof(uIHandler));
    }

    public void Execute(StartPositionObjectCommand command, ICommandContext ctx)
    {
        var cursor = _selectionPipeline.LastResult.PageObjectSelections;

        // With zero or several selected objects, no UI operation starts.
        if (cursor.Length == 1)
        {
            var pageObjectSelection = cursor[0];
            _uiHandler.Execute(new PositionObjectUiOperation(pageObjectSelection.PageObjectKey));
        }
    }
}
