/*
 * Carries the margin option to apply; the constructor is internal, so only this assembly can
 * create the command.
 */
using Dratanor.Oak.Core;
using Dratanor.Oak.Core.Positioning;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.GruntTools
{
    public sealed class SetMarginCommand
    {
        internal SetMarginCommand(IMarginOption margin)
        {
            Margin = margin;
        }

        public IMarginOption Margin { get; }
    }
}
