/*
 * Carries the PowerPoint adapter and the session to ExportBakedCommandHandler. The constructor
 * throws ArgumentNullException for either null, so both properties are never null afterwards.
 */
namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Behavior.Commands
{
    using System;

    /// <summary>
    /// Exports presentation
    /// </summary>
    internal class ExportBakedCommand
    {
        public ExportBakedCommand(PowerPointAdapter outputAdapter, Oak.Core.Session session)
        {
            this.OutputAdapter = outputAdapter ?? throw new ArgumentNullException(nameof(outputAdapter));
            this.Session = session ?? throw new ArgumentNullException(nameof(session));
        }

        public PowerPointAdapter OutputAdapter { get; }

        public Oak.Core.Session Session { get; }
    }
}
