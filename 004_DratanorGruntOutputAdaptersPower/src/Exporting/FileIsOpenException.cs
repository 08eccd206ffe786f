using System;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Exporting
{
    /// <summary>
    /// The export's target file is held open by another program, so it cannot be written; the export's
    /// error handler shows the message to the user.
    /// </summary>
    public sealed class FileIsOpenException : Exception
    {
        public FileIsOpenException()
            : base("The file is open in another program. Close it and export again.")
        {
        }
    }
}
