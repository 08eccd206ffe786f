/*
 * Defines a command that names one page object, and a handler that makes that object's static font
 * size smaller. The handler passes the key, its selection pipeline and a decrease direction to a
 * module helper, which builds a composite process, and runs that process on the command context.
 * The attributes require exactly one selected page object.
 */
using Dratanor.Analytics;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Behavior.Processes;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Evaluators;
using Dratanor.Oak.Core.Modules;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.Processes.Selection;


namespace Dratanor.Oak.Core.Commands;

public record DecreaseStaticFontSizeCommand(
	PageObjectKey PageObjectKey);

[TrackMetric("2bee99a9-828a-4f78-85e0-a7229d8fb905")]
[RequiredSelectedPageObjectQuantity(Quantifier.Equal, 1)]
[HasValidLicense]
[VisualizeProgress]
public class DecreaseStaticFontSizeCommandHandler
	: ICommandHandler<DecreaseStaticFontSizeCommand, ICommandContext>
{
	private readonly ISelectionPipeline _selectionPipeline;

	public DecreaseStaticFontSizeCommandHandler(ISelectionPipeline selectionPipeline)
	{
		// A missing pipeline fails here, when the handler is built, rather than later inside
		// Execute.
		_selectionPipeline = selectionPipeline ?? throw new ArgumentNullException(nameof(selectionPipeline));
	}


	public void Execute(DecreaseStaticFontSizeCommand command, ICommandContext ctx)
	{
		var compositeProcess = StaticFontSizeCommandHandlerModule
			.CreateChangePageObjectFontSizeCompositeProcess(
				command.PageObjectKey, _selectionPipeline, FontSizeChange.Decrease);
		// When the helper returns no process, the command ends without calling ctx.Run.
		if (compositeProcess is null)
			return;

		ctx.Run(compositeProcess);
	}
}
