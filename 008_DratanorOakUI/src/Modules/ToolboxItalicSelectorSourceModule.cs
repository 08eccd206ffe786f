/*
 * Builds the italic toggle's state for the syntax nodes a selector picks. The shared source-state
 * helper is given a lambda that resolves the serialized font style at a path and turns it into a
 * bool. The helper's state and value are then repackaged as a toggle control state.
 */
using System.Reactive.Linq;
using System.Windows;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Properties;
using Dratanor.Oak.UI.ViewModels.ToolboxEdits;
using Dratanor.Oak.UI.ViewModels.ToolboxEdits.Properties;
using DynamicData;
using SerializableFontStyle = Dratanor.Library.Serializable.Typography.FontStyle;

namespace Dratanor.Oak.UI.Modules
{
    public static class ToolboxItalicSelectorSourceModule
    {
        /// <summary>
        /// The italic toggle's state for the nodes the selector finds.
        /// </summary>
        public static IToolboxToggleControlState StateFromSource(ISyntaxPackageResult result, ISyntaxNodeSelector selector)
        {
            var state = ToolboxSourceStateModule.StateFromSource<SerializableFontStyle, FontStyleProperty, bool>(
                result,
                selector,
                (result, path) => TransformToTarget(result.ResolveValue<SerializableFontStyle, FontStyleProperty>(path)));

            return new ToolboxToggleControlState(state.State, state.Value);
        }

        private static bool TransformToTarget(FontStyle input)
        {
            // Normal and Oblique both give false, so only a true italic style switches the toggle
            // on.
            return input == FontStyles.Italic;
        }
    }
}
