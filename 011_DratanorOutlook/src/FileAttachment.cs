/*
 * Pairs a file on disk with the name shown for it when attached; immutable once constructed.
 */
namespace Dratanor.Outlook
{
    public struct FileAttachment
    {
        public FileAttachment(string sourceFilepath, string displayFilename)
        {
            SourceFilepath = sourceFilepath;
            DisplayFilename = displayFilename;
        }
        public string DisplayFilename { get; }
        public string SourceFilepath { get; }
    }
}
