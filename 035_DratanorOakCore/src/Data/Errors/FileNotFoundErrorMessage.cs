/*
 * Error marker for a missing file, with a shared Default instance and no data of its own.
 */
namespace Dratanor.Oak.Core.Data.Errors
{
    public sealed class FileNotFoundErrorMessage : IDataErrorMessage
    {
        public readonly static FileNotFoundErrorMessage Default = new FileNotFoundErrorMessage();

        public FileNotFoundErrorMessage()
        {
        }
    }
}
