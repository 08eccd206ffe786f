using System.Reactive.Linq;
using System.Windows;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.UI.ViewModels.ToolboxEdits.Properties;
using DynamicData;

namespace Dratanor.Oak.UI.Modules
{
    public static class ToolboxItalicSelectorSourceModule
    {
        /// <summary>
        /// Only FontStyles.Italic maps to true, so an oblique style leaves the selector off.
        /// </summary>
        private static bool TransformToTarget(FontStyle input)
        {
            return input == FontStyles.Italic;
        }
    }
}
