/*
 * Turns the export menu's PDF preset into one ExportCommand for the window's presentation and
 * hands it to the command context, which runs it.
 */
using System;
using System.Collections.Immutable;
using System.IO;
using Dratanor.Grunt.OutputAdapters.PowerPoint.Exporting;
using Dratanor.Oak.Core.Behavior;
using Dratanor.PowerPoint.Augmentation;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Commands
{
    /// <summary>
    /// The export menu's "Presentation as PDF": saves the whole presentation as a PDF of the same
    /// name beside it, as SendPresentationAsPdfPresetCommandHandler mails it.
    /// </summary>
    public sealed class StartExportPresentationAsPdfPresetCommandHandler : ICommandHandler<StartExportPresentationAsPdfPresetCommand, ICommandContext>
    {
        private readonly IDocumentWindow _documentWindow;

        public StartExportPresentationAsPdfPresetCommandHandler(IDocumentWindow documentWindow)
        {
            // A missing window fails here, when the handler is built, not later on its first use.
            _documentWindow = documentWindow ?? throw new ArgumentNullException(nameof(documentWindow));
        }

        public void Execute(StartExportPresentationAsPdfPresetCommand command, ICommandContext ctx)
        {
            // For a presentation at C:\decks\q3.pptx, the export is named q3 and placed in
            // C:\decks.
            var fullName = _documentWindow.Presentation.FullName;

            // No slide numbers are given, and the output is a PDF written as a file, with the
            // baking setting NoChange.
            ctx.Execute(new ExportCommand(
                Path.GetFileNameWithoutExtension(fullName),
                Path.GetDirectoryName(fullName),
                ImmutableHashSet<Int32>.Empty,
                ExportType.File,
                ExportFormat.PDF,
                BakeSettings.NoChange));
        }
    }
}
