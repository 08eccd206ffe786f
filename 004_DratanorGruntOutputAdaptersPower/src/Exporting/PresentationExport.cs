/*
 * Turns an open presentation into an exportable one and then saves it as a PDF or PowerPoint file.
 * With nothing to remove and no bake requested, the user's presentation is wrapped directly.
 * Otherwise it is saved to a uniquely named temporary file, reopened without a window, trimmed and
 * baked. The caller must dispose the result after saving, because disposal is what closes and
 * deletes that temporary copy. Saving checks the overwrite instruction first and then chooses the
 * PDF or native save by the destination's type.
 */
using System;
using System.Collections.Immutable;
using System.IO;
using System.Linq;
using Dratanor.Library.IO;
using Dratanor.Oak.Core.Behavior;
using Dratanor.PowerPoint.Augmentation;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Exporting
{
    /// <summary>
    /// Prepares a presentation for export. Left unchanged, the open presentation itself is saved;
    /// with slides to leave out or a bake requested, a hidden copy is opened from a temporary file,
    /// changed and saved, and closed and deleted when the prepared presentation is disposed.
    /// </summary>
    public sealed class PresentationExport : IPresentationExport
    {
        private readonly IApplication _application;
        private readonly IBakingOven _bakingOven;
        private readonly IFileSystem _fileSystem;
        private readonly IProgressRecorder _progressRecorder;

        public PresentationExport(IApplication application, IBakingOven bakingOven, IFileSystem fileSystem, IProgressRecorder progressRecorder)
        {
            _application = application ?? throw new ArgumentNullException(nameof(application));
            _bakingOven = bakingOven ?? throw new ArgumentNullException(nameof(bakingOven));
            _fileSystem = fileSystem ?? throw new ArgumentNullException(nameof(fileSystem));
            _progressRecorder = progressRecorder ?? throw new ArgumentNullException(nameof(progressRecorder));
        }

        public IExportablePresentation Prepare(IPresentation presentation, ExportFormat exportFormat) =>
            Prepare(presentation, exportFormat, ImmutableHashSet<int>.Empty, BakeSettings.NoChange);

        /// <summary>
        /// The slides to remove are zero-based positions in the presentation.
        /// </summary>
        public IExportablePresentation Prepare(IPresentation presentation, ExportFormat exportFormat, ImmutableHashSet<int> slidesToRemove, BakeSettings bakeSettings)
        {
            // Fast path: no temporary path is passed, so disposing the result later leaves the
            // user's presentation open.
            if (slidesToRemove.IsEmpty && bakeSettings == BakeSettings.NoChange)
            {
                return new ExportablePresentation(presentation, null, _fileSystem);
            }

            // A new GUID in the name keeps concurrent exports from writing to the same temporary
            // file.
            var copyPath = Path.Combine(_fileSystem.GetTempPath(), $"grunt-export-{Guid.NewGuid()}.pptx");
            presentation.SaveCopyAs(copyPath);
            var copy = _application.Presentations.Open(copyPath, readOnly: false, untitled: false, withWindow: false);
            // The wrapper is created before the try block, so any failure below can still close
            // the copy and delete its file through Dispose.
            var prepared = new ExportablePresentation(copy, copyPath, _fileSystem);
            try
            {
                // The slides are snapshotted before any deletion, so the indices keep meaning the
                // original positions. For example, removing {0, 2} from three slides deletes the
                // first and third slides and keeps the original second.
                var slides = copy.Slides.ToArray();
                // Indices outside 0..Length-1 are skipped without an error.
                foreach (var index in slidesToRemove.Where(x => x >= 0 && x < slides.Length))
                {
                    slides[index].Delete();
                }

                if (bakeSettings == BakeSettings.Bake)
                {
                    // The progress recording is disposed when baking ends, whether baking succeeds
                    // or throws.
                    using (var progress = _progressRecorder.Record())
                    {
                        _bakingOven.BakePresentation(copy, progress);
                    }
                }

                return prepared;
            }
            catch
            {
                // On failure the copy is closed and its file deleted before the exception is
                // rethrown unchanged.
                prepared.Dispose();
                throw;
            }
        }

        /// <summary>
        /// Both Save overloads go to the same SaveCopyAs, which branches on the runtime type of the
        /// destination.
        /// </summary>
        public void Save(IExportablePresentation preparedPresentation, PdfFile destination, OverwriteInstruction overwriteInstruction) =>
            preparedPresentation.SaveCopyAs(destination, overwriteInstruction);

        public void Save(IExportablePresentation preparedPresentation, PowerPointFile destination, OverwriteInstruction overwriteInstruction) =>
            preparedPresentation.SaveCopyAs(destination, overwriteInstruction);

        private sealed class ExportablePresentation : IExportablePresentation
        {
            private readonly IFileSystem _fileSystem;
            private readonly IPresentation _presentation;
            /// <summary>
            /// A null path marks the wrapped presentation as the user's own; a non-null path marks
            /// it as the temporary copy, which this wrapper owns.
            /// </summary>
            private readonly string _temporaryFilePath;

            public ExportablePresentation(IPresentation presentation, string temporaryFilePath, IFileSystem fileSystem)
            {
                _presentation = presentation;
                _temporaryFilePath = temporaryFilePath;
                _fileSystem = fileSystem;
            }

            public void Dispose()
            {
                // Only a temporary copy is closed; the user's own presentation stays open.
                if (_temporaryFilePath == null)
                {
                    return;
                }

                _presentation.Close();
                _fileSystem.DeleteFile(_temporaryFilePath);
            }

            public void SaveCopyAs(IExportFile exportFile, OverwriteInstruction overwriteInstruction)
            {
                // The existence check happens only for ThrowOnFileExists. With any other
                // instruction, this method makes no check.
                if (overwriteInstruction == OverwriteInstruction.ThrowOnFileExists && _fileSystem.FileExists(exportFile.FilePath))
                {
                    throw new IOException($"The file already exists: {exportFile.FilePath}");
                }

                // Only PdfFile uses the PDF save. Every other file type, PowerPointFile included,
                // uses the native save.
                if (exportFile is PdfFile)
                {
                    _presentation.SavePdfCopyAs(exportFile.FilePath);
                }
                else
                {
                    _presentation.SaveCopyAs(exportFile.FilePath);
                }
            }
        }
    }
}
