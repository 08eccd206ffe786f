/*
 * Carries the custom color schemes to add. The array is stored as given; neither default nor empty
 * arrays are checked.
 */
using Dratanor.Oak.Core.Theming;
using System.Collections.Immutable;

namespace Dratanor.Oak.Core.Behavior.HistoryCommands
{
    public class AddCustomColorSchemesHistoryCommand
    {
        public AddCustomColorSchemesHistoryCommand(ImmutableArray<CustomColorScheme> customColorSchemes)
        {
            CustomColorSchemes = customColorSchemes;
        }

        public ImmutableArray<CustomColorScheme> CustomColorSchemes { get; }
    }
}
