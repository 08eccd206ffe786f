using System;
using Dratanor.Grunt.OutputAdapters.PowerPoint.Exporting;
using Dratanor.Library.IO;
using Dratanor.Oak.Core.Behavior;
using Dratanor.PowerPoint.Augmentation;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Commands
{
    /// <summary>
    /// Saves the selected slides (the active one where none is selected) as a presentation named
    /// as the template in the template folder, where each of its slides is a slide template
    /// (LocalPptxSlideTemplatePointer). The copy is made as an export makes it; an existing
    /// template file of the same name is not overwritten.
    /// </summary>
    public sealed class SaveSelectedSlidesAsTemplatesCommandHandler : ICommandHandler<SaveSelectedSlidesAsTemplatesCommand, ICommandContext>
    {
        private readonly IDocumentWindow _documentWindow;
        private readonly IExportFileFactory _exportFileFactory;
        private readonly IFileSystem _fileSystem;
        private readonly IPresentationExport _presentationExport;

        public SaveSelectedSlidesAsTemplatesCommandHandler(IDocumentWindow documentWindow, IPresentationExport presentationExport, IExportFileFactory exportFileFactory, IFileSystem fileSystem)
        {
            _documentWindow = documentWindow ?? throw new ArgumentNullException(nameof(documentWindow));
            _presentationExport = presentationExport ?? throw new ArgumentNullException(nameof(presentationExport));
            _exportFileFactory = exportFileFactory ?? throw new ArgumentNullException(nameof(exportFileFactory));
            _fileSystem = fileSystem ?? throw new ArgumentNullException(nameof(fileSystem));
        }

        public void Execute(SaveSelectedSlidesAsTemplatesCommand command, ICommandContext ctx)
        {
            var currentSlide = _documentWindow.ActiveSlide;
            if (currentSlide == null)
            {
                return;
            }

            var presentation = _documentWindow.Presentation;
            var indicesToKeep = ExportHelper.GetIndicesToKeepForSelectedSlides(_documentWindow.Selection, currentSlide, presentation.Slides);
            var slidesToRemove = ExportHelper.CalculateSlidesToRemove(indicesToKeep, presentation.Slides);
            var file = _exportFileFactory.CreatePowerPointExportFile(command.Location.Path, command.Name);

            _fileSystem.CreateDirectory(command.Location.Path);
            using (var prepared = _presentationExport.Prepare(presentation, ExportFormat.PowerPoint, slidesToRemove, BakeSettings.NoChange))
            {
                _presentationExport.Save(prepared, file, OverwriteInstruction.ThrowOnFileExists);
            }
        }
    }
}
