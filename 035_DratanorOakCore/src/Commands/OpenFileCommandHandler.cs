/*
 * Opens a workbook file through the operating system. The command's path is resolved to a workbook
 * path, a local path is preferred over the primary one, and any failure to start the process
 * becomes a user-viewable file-not-found error.
 */
using Dratanor.Data.Readers.Excel;
using Dratanor.Library.Serializable.Storage;
using Dratanor.Library.Diagnostics;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Exceptions;
using System;
using System.IO;

namespace Dratanor.Oak.Core.Commands
{
    public sealed class OpenFileCommandHandler : ICommandHandler<OpenFileCommand, ICommandContext>
    {
        private readonly IFileService _fileService;
        private readonly IOsProcessManager _osProcessManager;

        public OpenFileCommandHandler(IFileService fileService, IOsProcessManager osProcessManager)
        {
            _fileService = fileService;
            _osProcessManager = osProcessManager;
        }

        public void Execute(OpenFileCommand command, ICommandContext commandContext)
        {
            var workbookPath = WorkbookPath.FromFilePath(command.FilePath, _fileService);

            // A path that does not resolve to a workbook ends the command quietly, with no error.
            if (workbookPath is null)
            {
                return;
            }

            string path = workbookPath.LocalPath != null ? workbookPath.LocalPath : workbookPath.PrimaryPath;

            try
            {
                _osProcessManager.Start(path);
            }
            catch (Exception)
            {
                // Every exception from Start is reported as file not found for the chosen path,
                // whatever its real cause, and is wrapped so the user can see it.
                throw UserViewableException.CreateFromException(new FileNotFoundException("File not found", path));
            }
        }
    }
}
