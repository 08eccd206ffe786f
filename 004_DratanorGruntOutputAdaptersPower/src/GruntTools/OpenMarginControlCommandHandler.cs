/*
 * Opens the margin editor as an unpinned floating panel placed relative to the mouse pointer. The
 * handler keeps the document window and UI handler passed to its constructor, which rejects null
 * for either one. Execute uses neither its command nor its context: it builds a
 * UIFloatingOperation and passes it to the UI handler.
 */
using Dratanor.Analytics;
using Dratanor.Library.MVVM;
using Dratanor.Oak.Core;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Positioning;
using Dratanor.Oak.UI.Services;
using Dratanor.Oak.UI.ViewModels;
using Dratanor.PowerPoint.Augmentation;
using System;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.GruntTools
{
    [VisualizeProgress]
    [TrackMetric("bc738ba9-2a95-4d9f-bcce-4a4c1447d737")]
    public sealed class OpenMarginControlCommandHandler : ICommandHandler<OpenMarginControlCommand, ICommandContext>
    {
        private readonly IDocumentWindow _documentWindow;
        private readonly IUIHandler _uiHandler;

        public OpenMarginControlCommandHandler(IDocumentWindow documentWindow, IUIHandler uIHandler)
        {
            _documentWindow = documentWindow ?? throw new ArgumentNullException(nameof(documentWindow));
            _uiHandler = uIHandler ?? throw new ArgumentNullException(nameof(uIHandler));
        }

        public void Execute(OpenMarginControlCommand command, ICommandContext ctx)
        {
            // The lambda defers creation, so a new MarginEditorVM, with its own MarginEditService
            // over the stored window, is made when the content creator runs, not when Execute
            // builds the operation.
            var operation = new UIFloatingOperation(
                kind: FloatingContextKind.RelativeToMouse,
                context: FloatingEditorPositionContext.MousePositionInstance,
                state: PinnableState.Unpinned,
                contentCreator: new UIOperationContentCreator(
                    contentCreator: () => new MarginEditorVM(new MarginEditService(_documentWindow)), 
                    identity: "MarginControl")
                );
            _uiHandler.Execute(operation);
        }
    }
}
