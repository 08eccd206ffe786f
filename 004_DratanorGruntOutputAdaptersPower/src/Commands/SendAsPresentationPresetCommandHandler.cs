/*
 * Handles the send-as-presentation preset by dispatching an email export of the whole active
 * presentation in PowerPoint format. It builds an ExportCommand named after the presentation's
 * file name without extension and runs it through the command context. The export itself is left
 * to whatever handles ExportCommand.
 */
using System;
using System.Collections.Immutable;
using System.IO;
using Dratanor.Analytics;
using Dratanor.Grunt.OutputAdapters.PowerPoint.Exporting;
using Dratanor.Oak.Core.Behavior;
using Dratanor.PowerPoint.Augmentation;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Commands
{
    /// <summary>
    /// Command handler class
    /// </summary>
    [VisualizeProgress]
    [TrackMetric("A6CBC17A-F460-4433-A081-A88A2FE157DB")]
    public sealed class SendAsPresentationPresetCommandHandler : ICommandHandler<SendAsPresentationPresetCommand, ICommandContext>
    {
        private readonly IDocumentWindow _documentWindow;

        /// <summary>
        /// Dependency injection constructor for SendAsPresentationPresetCommandHandler.
        /// </summary>
        public SendAsPresentationPresetCommandHandler(IDocumentWindow documentWindow)
        {
            // Only the window is stored; its Presentation is read on each Execute, so every run
            // uses the presentation open at that moment.
            _documentWindow = documentWindow ?? throw new ArgumentNullException(nameof(documentWindow));
        }

        /// <summary>
        /// Execution logic for SendAsPresentationPresetCommand.
        /// </summary>
        public void Execute(SendAsPresentationPresetCommand command, ICommandContext ctx)
        {
            // The empty removal set keeps every slide, and no range suffix is added to the name.
            var email = new ExportCommand(Path.GetFileNameWithoutExtension(_documentWindow.Presentation.FullName),
                String.Empty,
                ImmutableHashSet<Int32>.Empty,
                ExportType.Email,
                ExportFormat.PowerPoint,
                BakeSettings.NoChange);

            ctx.Execute(email);
        }
    }
}
