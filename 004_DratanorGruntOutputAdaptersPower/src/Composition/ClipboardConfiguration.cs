/*
 * Holds a single flag, set at construction, that answers the clipboard configuration's Charts
 * setting.
 */
using Dratanor.Oak.Core.IO;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Composition
{
    public class ClipboardConfiguration : IClipboardConfiguration
    {
        public ClipboardConfiguration(bool charts)
        {
            Charts = charts;
        }

        public bool Charts { get; }
    }
}
