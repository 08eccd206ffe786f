using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.UI.ViewModels.ToolboxEdits;

namespace Dratanor.Oak.UI.Modules
{
    public static class ToolboxDoubleControlStateModule
    {
        /// <summary>
        /// The state of a numeric toolbox control (font size, paragraph spacing) for the nodes the
        /// selector finds.
        /// </summary>
        public static IToolboxDoubleControlState StateFromSource<TProperty>(ISyntaxPackageResult result, ISyntaxNodeSelector selector)
            where TProperty : ISyntaxProperty<double>
        {
            var state = ToolboxSourceStateModule.StateFromSource<double, TProperty>(result, selector);
            return new ToolboxDoubleControlState(state.State, state.Value);
        }
    }
}
