/*
 * Turns the window's selection into an export request. ExportHelper picks the slide indices to
 * keep, and from them it derives the slides to remove and a file name suffix. The resulting
 * ExportCommand runs through the command context as a PowerPoint file export, with bake settings
 * unchanged.
 */
using System;
using System.IO;
using Dratanor.Grunt.OutputAdapters.PowerPoint.Exporting;
using Dratanor.Oak.Core.Behavior;
using Dratanor.PowerPoint.Augmentation;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Commands
{
    /// <summary>
    /// The export menu's "Selected slides": saves the selected slides as a presentation beside the
    /// open one, as SendSelectedSlidesPresetCommandHandler mails them, named after the presentation
    /// with the range of slides kept (" (slide 3)").
    /// </summary>
    public sealed class StartExportSelectedSlidesPresetCommandHandler : ICommandHandler<StartExportSelectedSlidesPresetCommand, ICommandContext>
    {
        private readonly IDocumentWindow _documentWindow;

        public StartExportSelectedSlidesPresetCommandHandler(IDocumentWindow documentWindow)
        {
            _documentWindow = documentWindow ?? throw new ArgumentNullException(nameof(documentWindow));
        }

        public void Execute(StartExportSelectedSlidesPresetCommand command, ICommandContext ctx)
        {
            var currentSlide = _documentWindow.ActiveSlide;
            // Without an active slide there is nothing to anchor the selection to, so the command
            // returns without exporting.
            if (currentSlide == null)
            {
                return;
            }

            var slides = _documentWindow.Presentation.Slides;
            var indicesToKeep = ExportHelper.GetIndicesToKeepForSelectedSlides(_documentWindow.Selection, currentSlide, slides);
            // The export is described by the slides to drop, so the export step removes these from
            // a copy and keeps the rest.
            var slidesToRemove = ExportHelper.CalculateSlidesToRemove(indicesToKeep, slides);

            var fullName = _documentWindow.Presentation.FullName;
            var fileSuffix = ExportHelper.GetSlideRangeDescriptor(indicesToKeep, slides.Count, ExportMode.SelectedSlides, ExportType.File);

            // The target folder is the presentation's own folder, and the name is its file name
            // without extension followed by the suffix.
            ctx.Execute(new ExportCommand(
                Path.GetFileNameWithoutExtension(fullName) + fileSuffix,
                Path.GetDirectoryName(fullName),
                slidesToRemove,
                ExportType.File,
                ExportFormat.PowerPoint,
                BakeSettings.NoChange));
        }
    }
}
