using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.Theming;
using Dratanor.Oak.UI.ViewModels.ToolboxEdits;
using Grunt.Chromatics;

namespace Dratanor.Oak.UI.Modules
{
    public static class ToolboxColorControlStateModule
    {
        /// <summary>
        /// A colour is shown as the pointer it was set with (a theme colour stays a theme colour).
        /// </summary>
        public static ToolboxColorControlState ColorStateFromSource<TProperty>(
            ISyntaxPackageResult result,
            ISyntaxNodeSelector selector)
            where TProperty : ISyntaxProperty<Color>
        {
            var state = ToolboxSourceStateModule.StateFromSource<Color, TProperty, IColorPointer>(
                result,
                selector,
                (package, path) => package
                    .ResolveProperty<Color, TProperty>(path, PropertyOrigin.Everything)
                    .ExtractColorPointer(package.ResolveContainer<Color, TProperty>(path), package.AmbientContext));

            return new ToolboxColorControlState(state.State, state.Value);
        }
    }
}
