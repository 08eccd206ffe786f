/*
 * Writes a render test package in two steps. First it serializes the project from the pipeline's
 * last result into the package's project file. Then it exports the active slide's picture as PNG
 * to the package's image path.
 */
using System;
using System.IO;
using Dratanor.Grunt.OutputAdapters.PowerPoint.Testing;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Processes;
using Dratanor.PowerPoint.Augmentation;
using Dratanor.Serialization;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Commands
{
    /// <summary>
    /// The developer tab's "Save render": writes the window's project (as the project dumps are
    /// written) and PowerPoint's image of the active slide as one new render test package, which
    /// the render gallery (TestRenderGallery) lists.
    /// </summary>
    public sealed class SaveRenderTestDataFromProjectCommandHandler : ICommandHandler<SaveRenderTestDataFromProjectCommand, ICommandContext>
    {
        private readonly IDocumentWindow _documentWindow;
        private readonly IIOFactory _ioFactory;
        private readonly IProjectPipeline _projectPipeline;
        private readonly ISerializationService _serializationService;

        public SaveRenderTestDataFromProjectCommandHandler(IProjectPipeline projectPipeline, ISerializationService serializationService, IIOFactory ioFactory, IDocumentWindow documentWindow)
        {
            _projectPipeline = projectPipeline ?? throw new ArgumentNullException(nameof(projectPipeline));
            _serializationService = serializationService ?? throw new ArgumentNullException(nameof(serializationService));
            _ioFactory = ioFactory ?? throw new ArgumentNullException(nameof(ioFactory));
            _documentWindow = documentWindow ?? throw new ArgumentNullException(nameof(documentWindow));
        }

        public void Execute(SaveRenderTestDataFromProjectCommand command, ICommandContext ctx)
        {
            // A new GUID in the hyphenated D format names the package, so each run gets its own
            // paths.
            var package = RenderTestGenerator.GetTestPackage(Guid.NewGuid().ToString("D"));
            // Creates the project file's folder and any missing parents; if the folder already
            // exists, the call does nothing.
            _ = Directory.CreateDirectory(Path.GetDirectoryName(package.ProjectFilePath)!);

            // CreateNew throws if the file already exists, so an existing package file is never
            // overwritten.
            using (var stream = new FileStream(package.ProjectFilePath, FileMode.CreateNew))
            {
                // Uses the pipeline's last result, so the saved project is the one from the most
                // recent run.
                _serializationService.Serialize(_ioFactory, stream, _projectPipeline.LastResult.Project);
            }

            // Runs after the stream is closed; if serializing throws, no image is written.
            _documentWindow.ActiveSlide.Export(package.Image, "PNG");
        }
    }
}
