/*
 * Lists export destinations: saving to a file or attaching to an email.
 */
using System.ComponentModel;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Commands
{
    public enum ExportType
    {
        [Description("Save to file")]
        File,

        [Description("Attach to email")]
        Email
    }
}
