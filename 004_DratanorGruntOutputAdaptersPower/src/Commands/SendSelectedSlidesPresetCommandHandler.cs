/*
 * Handles the send-selected-slides preset: it resolves the slides selected in the active window,
 * computes which slides to drop, and dispatches an email export in PowerPoint format. ExportHelper
 * derives both the removal set and the file name suffix from one keep list, so the name describes
 * the slides that stay in.
 */
using System;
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
    [TrackMetric("F91E3CAD-E037-44A1-A6A2-A5F195C444B7")]
    public sealed class SendSelectedSlidesPresetCommandHandler : ICommandHandler<SendSelectedSlidesPresetCommand, ICommandContext>
    {
        private readonly IDocumentWindow _documentWindow;

        /// <summary>
        /// Dependency injection constructor for SendSelectedSlidesPresetCommandHandler.
        /// </summary>
        public SendSelectedSlidesPresetCommandHandler(IDocumentWindow documentWindow)
        {
            _documentWindow = documentWindow ?? throw new ArgumentNullException(nameof(documentWindow));
        }

        /// <summary>
        /// Execution logic for SendSelectedSlidesPresetCommand.
        /// </summary>
        public void Execute(SendSelectedSlidesPresetCommand command, ICommandContext ctx)
        {
            var currentSlide = _documentWindow.ActiveSlide;
            // With no active slide nothing is sent, so the helper's fallback to the first slide is
            // never reached from here.
            if (currentSlide == null)
            {
                return;
            }

            var slides = _documentWindow.Presentation.Slides;

            var indicesToKeep = ExportHelper.GetIndicesToKeepForSelectedSlides(_documentWindow.Selection, currentSlide, slides);
            var slidesToRemove = ExportHelper.CalculateSlidesToRemove(indicesToKeep, slides);

            var baseFilename = Path.GetFileNameWithoutExtension(_documentWindow.Presentation.FullName);
            // With 2 of 5 slides selected, the suffix holds the label slides plus their one-based
            // numbers. Selecting every slide gives no suffix at all.
            var fileSuffix = ExportHelper.GetSlideRangeDescriptor(indicesToKeep, slides.Count, ExportMode.SelectedSlides, ExportType.Email);

            var email = new ExportCommand(
                baseFilename + fileSuffix,
                String.Empty,
                slidesToRemove,
                ExportType.Email,
                ExportFormat.PowerPoint,
                BakeSettings.NoChange);

            ctx.Execute(email);
        }
    }
}
