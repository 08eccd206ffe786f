/*
 * Holds the PowerPoint adapter for the export-slide action. The constructor throws
 * ArgumentNullException when the adapter is null.
 */
namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Behavior.Commands
{
    using System;

    /// <summary>
    /// Exports a baked slide
    /// </summary>
    internal class ExportBakedSlideCommand
    {
        public ExportBakedSlideCommand(PowerPointAdapter outputAdapter)
        {
            this.OutputAdapter = outputAdapter ?? throw new ArgumentNullException(nameof(outputAdapter));
        }

        public PowerPointAdapter OutputAdapter { get; }
    }
}
