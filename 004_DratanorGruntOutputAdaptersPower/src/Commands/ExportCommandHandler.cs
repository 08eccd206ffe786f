/*
 * Carries out an export request in one of two ways. It either writes the prepared presentation to
 * a chosen folder and opens the results, or writes it to a fresh temporary folder, hands the files
 * to the mail generator and then deletes that folder. Both paths ask the presentation export
 * service for a modified copy, save it once per requested format flag and dispose it afterwards.
 * Before writing, the file path rejects a PowerPoint target that would overwrite the open
 * presentation, and also a target that another process holds open. Errors from each path go to the
 * matching method of the export error handler.
 */
using Dratanor.Analytics;
using Dratanor.Grunt.OutputAdapters.PowerPoint.Exporting;
using Dratanor.Grunt.OutputAdapters.PowerPoint.Services;
using Dratanor.Library.Diagnostics;
using Dratanor.Library.IO;
using Dratanor.Logging;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Exceptions;
using Dratanor.PowerPoint.Augmentation;
using System;
using System.Collections.Immutable;
using System.IO;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Commands
{
	[TrackMetric("F42C9C73-E9F3-47AC-8A79-DE668096D3C0")]
	public sealed class ExportCommandHandler : ICommandHandler<ExportCommand, ICommandContext>
	{
		public ExportCommandHandler(IPresentationExport presentationExport, IExportErrorHandler exportErrorHandler, IDocumentWindow documentWindow, IFileSystem filesystem, IOsProcessManager osProcessManager, IEmailGenerator mailGenerator, IExportFileFactory exportFileFactory)
		{
			_presentationExport = presentationExport;
			_exportErrorHandler = exportErrorHandler;
			_documentWindow = documentWindow;
			_filesystem = filesystem;
			_osProcessManager = osProcessManager;
			_mailGenerator = mailGenerator;
			_exportFileFactory = exportFileFactory;
		}

		/// <summary>
		/// The folder is named with a new GUID under the system temp path, so each mail export gets
		/// its own folder and leftovers from earlier runs are not reused.
		/// </summary>
		private string CreateTempFolder()
		{
			var uniqueId = Guid.NewGuid().ToString();
			string uniqueFolderPath = Path.Combine(_filesystem.GetTempPath(), uniqueId);
			EnsureDirectoryExists(uniqueFolderPath);
			return uniqueFolderPath;
		}

		/// <summary>
		/// Cleanup failures are swallowed, so a folder that cannot be removed neither hides an
		/// exception already thrown in SendMailProcess nor turns a sent mail into an error.
		/// </summary>
		private void DeleteTempDirectory(string path)
		{
			try
			{
				_filesystem.DeleteDirectory(path, recursive: true);
			}
			catch
			{ }
		}

		private void DisplayFilesToUser(ImmutableArray<IExportFile> exportResults)
		{
			foreach (IExportFile exportResult in exportResults)
			{
				try
				{
					_osProcessManager.Start(exportResult.FilePath);
				}
				catch (Exception exception)
				{
					// This just resulted in an error after the file was correctly written and saved to disk. This is logged and the next file is opened.
					Logger.Log(exception);
				}
			}
		}

		private void EnsureDirectoryExists(string path)
		{
			if (_filesystem.DirectoryExists(path))
				return;

			_filesystem.CreateDirectory(path);
		}

		/// <summary>
		/// Probes the target by opening it for read and write. FileMode.Open throws when the file
		/// does not exist yet; that lands in the general catch, so a new target passes. Only the
		/// IOException with the matching HResult becomes FileIsOpenException.
		/// </summary>
		private void EnsureFileNotOpen(IExportFile exportFile)
		{
			try
			{
				using (Stream stream = _filesystem.CreateFileStream(exportFile.FilePath, FileMode.Open, FileAccess.ReadWrite))
					stream.Close();
			}
			catch (IOException exception) when (exception.HResult == -2147024864)
			{
				// The file is in use by another process
				throw new FileIsOpenException();
			}
			catch
			{
				// Another exception has been thrown, however this is expected. Swallow this exception
			}
		}

		/// <summary>
		/// Compares the open presentation's folder, and its name without extension, against the
		/// destination using plain case-sensitive string equality. Example: with Decks\Q.pptx open,
		/// folder Decks and name Q throw when the PowerPoint flag is set, while a PDF-only export
		/// with the same values passes.
		/// </summary>
		private void EnsureValidDestination(string destinationDirectory, string destinationFileName, ExportFormat exportFormat)
		{
			string originalFilePath = _documentWindow.Presentation.FullName;
			string originalDirectory = Path.GetDirectoryName(originalFilePath);
			string originalFilename = Path.GetFileNameWithoutExtension(originalFilePath);

			bool isSameDirectory = originalDirectory == destinationDirectory;
			bool isSameFilename = originalFilename == destinationFileName;
			bool exportToPowerPoint = exportFormat.HasFlag(ExportFormat.PowerPoint);

			if (isSameDirectory && isSameFilename && exportToPowerPoint)
				throw new UserViewableException(Guid.Parse("{9eb67a01-54d4-42c5-844f-f409f6ad29ae}"), "Cannot save a copy that overwrites the current presentation. Choose another file name or location.", "Failed to save copy", true);
		}

		private void Export(string destinationDirectory, string destinationFileName, ExportFormat exportFormat, ImmutableHashSet<int> slidesToRemove, BakeSettings bakeSettings)
		{
			// Validation and both lock checks run before Prepare, so a rejected destination or a
			// locked file fails before any modified copy is built.
			EnsureValidDestination(destinationDirectory, destinationFileName, exportFormat);

			IPresentation presentation = _documentWindow.Presentation;
			ImmutableArray<IExportFile>.Builder exportedFilesBuilder = ImmutableArray.CreateBuilder<IExportFile>();

			PowerPointFile pptxFile = null;
			PdfFile pdfFile = null;

			if (exportFormat.HasFlag(ExportFormat.PowerPoint))
			{
				pptxFile = _exportFileFactory.CreatePowerPointExportFile(destinationDirectory, destinationFileName);
				EnsureFileNotOpen(pptxFile);
			}

			if (exportFormat.HasFlag(ExportFormat.PDF))
			{
				pdfFile = _exportFileFactory.CreatePdfExportFile(destinationDirectory, destinationFileName);
				EnsureFileNotOpen(pdfFile);
			}

			using (var modifiedPresentation = _presentationExport.Prepare(presentation, exportFormat, slidesToRemove, bakeSettings))
			{
				if (exportFormat.HasFlag(ExportFormat.PowerPoint) && pptxFile != null)
				{
					modifiedPresentation.SaveCopyAs(pptxFile, OverwriteInstruction.Overwrite);
					exportedFilesBuilder.Add(pptxFile);
				}

				if (exportFormat.HasFlag(ExportFormat.PDF) && pdfFile != null)
				{
					modifiedPresentation.SaveCopyAs(pdfFile, OverwriteInstruction.Overwrite);
					exportedFilesBuilder.Add(pdfFile);
				}

				// Files open only after every requested format has been saved, and while the
				// modified presentation is still undisposed.
				DisplayFilesToUser(exportedFilesBuilder.ToImmutable());
			}
		}

		private void SendMailProcess(string destinationFileName, ExportFormat exportFormat, ImmutableHashSet<int> slidesToRemove, BakeSettings bakeSettings)
		{
			// This stays null until the temp folder exists, so the finally block skips deletion
			// when the failure comes earlier.
			string uniqueFolderPath = null;

			try
			{
				IPresentation presentation = _documentWindow.Presentation;
				ImmutableArray<IExportFile>.Builder filesToAttachBuilder = ImmutableArray.CreateBuilder<IExportFile>();
				uniqueFolderPath = CreateTempFolder();

				using (var modifiedPresentation = _presentationExport.Prepare(presentation, exportFormat, slidesToRemove, bakeSettings))
				{
					if (exportFormat.HasFlag(ExportFormat.PowerPoint))
					{
						IExportFile pptxFile = _exportFileFactory.CreateExportFile(uniqueFolderPath, destinationFileName, ExportFileType.PowerPoint);
						modifiedPresentation.SaveCopyAs(pptxFile, OverwriteInstruction.Overwrite);
						filesToAttachBuilder.Add(pptxFile);
					}

					if (exportFormat.HasFlag(ExportFormat.PDF))
					{
						IExportFile pdfFile = _exportFileFactory.CreateExportFile(uniqueFolderPath, destinationFileName, ExportFileType.PDF);
						modifiedPresentation.SaveCopyAs(pdfFile, OverwriteInstruction.Overwrite);
						filesToAttachBuilder.Add(pdfFile);
					}

					// The attachments are written before this call, and the folder holding them is
					// deleted in the finally block once it returns.
					_mailGenerator.CreateMail(destinationFileName, body: string.Empty, filesToAttachBuilder.ToImmutable());
				}
			}
			finally
			{
				if (uniqueFolderPath != null)
					DeleteTempDirectory(uniqueFolderPath);
			}
		}

		#region ICommandHandler Members

		public void Execute(ExportCommand command, ICommandContext ctx)
		{
			switch (command.ExportType)
			{
				case ExportType.File:
					_exportErrorHandler.HandleExportErrors(() => Export(command.DestinationFolder, command.FileName, command.ExportFormat, command.SlidesToRemove, command.BakeSettings));
					break;

				case ExportType.Email:
					_exportErrorHandler.HandleMailErrors(() => SendMailProcess(command.FileName, command.ExportFormat, command.SlidesToRemove, command.BakeSettings));
					break;

				// An export type other than File or Email throws here, outside both error
				// handlers.
				default:
					throw new NotSupportedException($"Unknown export type: {command.ExportType}");
			}
		}

		#endregion

		#region Fields

		private readonly IDocumentWindow _documentWindow;
		private readonly IExportErrorHandler _exportErrorHandler;
		private readonly IExportFileFactory _exportFileFactory;
		private readonly IFileSystem _filesystem;
		private readonly IEmailGenerator _mailGenerator;
		private readonly IOsProcessManager _osProcessManager;
		private readonly IPresentationExport _presentationExport;

		#endregion
	}
}
