/*
 * Carries the path of a file to open, for OpenFileCommandHandler to act on.
 */
using Dratanor.Library.Serializable.Storage;

namespace Dratanor.Oak.Core.Commands
{
    public sealed class OpenFileCommand
    {
        public OpenFileCommand(IFilePath filePath)
        {
            FilePath = filePath;
        }

        public IFilePath FilePath { get; }
    }
}
