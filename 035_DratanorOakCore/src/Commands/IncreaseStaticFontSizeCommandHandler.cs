/*
 * Raises the font size of a single page object by one increase step. The handler delegates the
 * whole change to a shared module, passing the page object key, the injected selection pipeline
 * and the Increase direction. The module may return no process, in which case nothing runs;
 * otherwise the composite process it builds is run once.
 */
using System;
using Dratanor.Analytics;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Evaluators;
using Dratanor.Oak.Core.Modules;
using Dratanor.Oak.Core.Processes.Selection;

namespace Dratanor.Oak.Core.Commands;

[TrackMetric("ab392310-fa57-473a-b836-9ddc2ff1dc8d")]
[VisualizeProgress]
[RequiredSelectedPageObjectQuantity(Quantifier.Equal, 1)]
[HasValidLicense]
public class IncreaseStaticFontSizeCommandHandler : ICommandHandler<IncreaseStaticFontSizeCommand, ICommandContext>
{
    private readonly ISelectionPipeline _selectionPipeline;

    public IncreaseStaticFontSizeCommandHandler(ISelectionPipeline selectionPipeline)
    {
        // A null pipeline fails at construction, not later when Execute hands it to the module.
        _selectionPipeline = selectionPipeline ?? throw new ArgumentNullException(nameof(selectionPipeline));
    }

    public void Execute(IncreaseStaticFontSizeCommand command, ICommandContext ctx)
    {
        var compositeProcess = StaticFontSizeCommandHandlerModule.CreateChangePageObjectFontSizeCompositeProcess(
            command.PageObjectKey, _selectionPipeline, FontSizeChange.Increase);

        // A null process means the module produced no change, so the command ends without running
        // anything.
        if (compositeProcess == null)
        {
            return;
        }

        ctx.Run(compositeProcess);
    }
}
