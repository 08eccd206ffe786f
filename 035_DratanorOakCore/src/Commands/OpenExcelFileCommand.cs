/*
 * Holds a single file path, set at construction and never changed afterwards.
 */
using Dratanor.Library.Serializable.Storage;

namespace Dratanor.Oak.Core.Commands
{
    public sealed class OpenExcelFileCommand(IFilePath filePath)
    {
        public IFilePath FilePath { get; } = filePath;
    }
}
