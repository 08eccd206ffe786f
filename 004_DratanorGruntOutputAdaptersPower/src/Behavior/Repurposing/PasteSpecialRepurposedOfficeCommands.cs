/*
 * Opens the paste special panel when the repurposed Paste Special command runs. The command class
 * carries no data. Its handler wraps a PasteSpecialControl in a floating operation placed at the
 * mouse position, which the user can pin or unpin, and hands it to the UI handler.
 */
using System;

using Dratanor.Grunt.OutputAdapters.PowerPoint.UI;
using Dratanor.Oak.Core;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.IO;
using Dratanor.Oak.Core.Positioning;

using JetBrains.Annotations;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Behavior.Repurposing
{
    [UsedImplicitly]
    public sealed class ShowPasteSpecialRepurposedOfficeCommand
    {
    }

    [UsedImplicitly]
    public class ShowPasteSpecialRepurposedOfficeCommandHandler : ICommandHandler<ShowPasteSpecialRepurposedOfficeCommand, ICommandContext>
    {
        public ShowPasteSpecialRepurposedOfficeCommandHandler(
            IClipboardHook clipboardHook,
            IClipboardService clipboardService,
            IUIHandler uIHandler
            )
        {
            _clipboardHook = clipboardHook ?? throw new ArgumentNullException( nameof( clipboardHook ) );
            _clipboardService = clipboardService ?? throw new ArgumentNullException( nameof( clipboardService ) );
            _uiHandler = uIHandler ?? throw new ArgumentNullException( nameof( uIHandler ) );
        }

        public void Execute( [NotNull] ShowPasteSpecialRepurposedOfficeCommand command, [NotNull] ICommandContext ctx )
        {
            UIFloatingOperation operation = new UIFloatingOperation(
                FloatingContextKind.MouseContext,
                FloatingEditorPositionContext.MousePositionInstance,
                PinnableState.CanPinOrUnpin,
                new UIOperationContentCreator( ( ) => new PasteSpecialControl( _clipboardHook, _clipboardService, ctx.Commands ), "PasteSpecial" ) )
            ;

            _uiHandler.Execute( operation );
        }

        readonly IClipboardHook _clipboardHook;
        readonly IClipboardService _clipboardService;
        readonly IUIHandler _uiHandler;
    }
}
