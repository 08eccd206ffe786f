using System;
using Dratanor.Grunt.OutputAdapters.PowerPoint.UI;
using Dratanor.Oak.Core;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Positioning;
using Dratanor.PowerPoint.Augmentation;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Commands
{
    /// <summary>
    /// Opens the export dialog (ExportDialogVM) of the Export or Send face in a window titled as
    /// the face; its button runs ExportCommand.
    /// </summary>
    public sealed class StartExportDialogCommandHandler : ICommandHandler<StartExportDialogCommand, ICommandContext>
    {
        private readonly IDocumentWindow _documentWindow;
        private readonly IUIHandler _uiHandler;

        public StartExportDialogCommandHandler(IDocumentWindow documentWindow, IUIHandler uIHandler)
        {
            _documentWindow = documentWindow ?? throw new ArgumentNullException(nameof(documentWindow));
            _uiHandler = uIHandler ?? throw new ArgumentNullException(nameof(uIHandler));
        }

        public void Execute(StartExportDialogCommand command, ICommandContext ctx)
        {
            _uiHandler.Execute(new UIWindowOperation(command.Name,
                new UIOperationContentCreator(() => new ExportDialogVM(command, _documentWindow, ctx.Commands), "ExportDialog")));
        }
    }
}
