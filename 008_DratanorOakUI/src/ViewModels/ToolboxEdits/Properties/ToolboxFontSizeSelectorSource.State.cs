/*
 * Turns an optional package result into the font size control's state.
 */
using Dratanor.Foundation;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Properties;
using Dratanor.Oak.UI.Modules;

namespace Dratanor.Oak.UI.ViewModels.ToolboxEdits.Properties
{
    public sealed partial class ToolboxFontSizeSelectorSource
    {
        private static IToolboxDoubleControlState StateFromSource(Maybe<ISyntaxPackageResult> resultCandidate, ISyntaxNodeSelector selector)
        {
            // An empty candidate passes the default result on, leaving that case to the module.
            return ToolboxDoubleControlStateModule.StateFromSource<FontSizeProperty>(resultCandidate.GetValueOrDefault(), selector);
        }
    }
}
