/*
 * Carries new bounds for a mixed set of native shapes and page objects; only this assembly can
 * construct it.
 */
using System.Collections.Immutable;
using Dratanor.Oak.UI.Controls;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Behavior.HistoryCommands
{
    public sealed class SetBoundsHistoryCommand
    {
        internal SetBoundsHistoryCommand(ImmutableArray<IBoundsRepresentation> newBounds)
        {
            NewBounds = newBounds;
        }

        public ImmutableArray<IBoundsRepresentation> NewBounds { get; }
    }
}
