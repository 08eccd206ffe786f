/*
 * Turns export files into mail attachments and passes them, with the subject and body, to
 * Application.ComposeAndPreview; the injected file system supplies each attachment's label.
 */
namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Services
{
    using System.Collections.Immutable;
    using System.Linq;
    using Exporting;
    using Outlook;
    using Library.IO;

    public sealed class OutlookEmailGenerator : IEmailGenerator
    {
        private readonly IFileSystem _fileSystem;

        public OutlookEmailGenerator(IFileSystem fileSystem)
        {
            this._fileSystem = fileSystem;
        }

        private FileAttachment ConvertToFileAttachment(IExportFile file)
        {
            // The attachment keeps the full path and takes its label from the file system's
            // GetFileName of that same path.
            var filename = this._fileSystem.GetFileName(file.FilePath);
            return new FileAttachment(file.FilePath, filename);
        }

        public void CreateMail(string subject, string body, ImmutableArray<IExportFile> files)
        {
            var fileAttachments = files.Select(f => this.ConvertToFileAttachment(f)).ToArray();

            Application.ComposeAndPreview(subject, body, fileAttachments);
        }
    }
}
