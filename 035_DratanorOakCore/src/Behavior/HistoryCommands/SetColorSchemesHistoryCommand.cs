/*
 * Holds the full array of color scheme groups to store on the project.
 */
namespace Dratanor.Oak.Core.Behavior.HistoryCommands
{
    using System.Collections.Immutable;

    using Theming;

    public sealed class SetColorSchemesHistoryCommand
    {
        public SetColorSchemesHistoryCommand(ImmutableArray<ColorSchemeGroup> colorSchemes)
        {
            this.ColorSchemes = colorSchemes;
        }

        public ImmutableArray<ColorSchemeGroup> ColorSchemes { get; }
    }
}
