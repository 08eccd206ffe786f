using System;
using System.Linq;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.UI.ViewModels.ToolboxEdits;

namespace Dratanor.Oak.UI.Modules
{
    /// <summary>
    /// Reads what a toolbox control shows from a page object's package: the value of one property
    /// on the nodes a selector finds, and whether they share it.
    /// </summary>
    public static class ToolboxSourceStateModule
    {
        /// <summary>
        /// Invalid without a package or without a node the selector finds; Mixed where the nodes
        /// disagree (the first node's value is shown); Overridden where a modifier changed the
        /// value of a node; Normal otherwise.
        /// </summary>
        public static ToolboxEditorState<T> StateFromSource<TValue, TProperty, T>(
            ISyntaxPackageResult result,
            ISyntaxNodeSelector selector,
            Func<ISyntaxPackageResult, ISyntaxNodePath, T> resolve)
            where TProperty : ISyntaxProperty<TValue>
        {
            if (result == null)
            {
                return new ToolboxEditorState<T>(ToolboxControlState.Invalid, default);
            }

            var paths = result.FindBySelector(selector).ToList();

            if (paths.Count == 0)
            {
                return new ToolboxEditorState<T>(ToolboxControlState.Invalid, default);
            }

            var values = paths.Select(path => resolve(result, path)).ToList();
            var first = values[0];

            if (values.Skip(1).Any(value => Equals(value, first) == false))
            {
                return new ToolboxEditorState<T>(ToolboxControlState.Mixed, first);
            }

            var state = paths.Any(path => result.IsValueModified<TValue, TProperty>(path))
                ? ToolboxControlState.Overridden
                : ToolboxControlState.Normal;

            return new ToolboxEditorState<T>(state, first);
        }

        public static ToolboxEditorState<TValue> StateFromSource<TValue, TProperty>(
            ISyntaxPackageResult result,
            ISyntaxNodeSelector selector)
            where TProperty : ISyntaxProperty<TValue>
        {
            return StateFromSource<TValue, TProperty, TValue>(
                result,
                selector,
                (package, path) => package.ResolveValue<TValue, TProperty>(path));
        }
    }
}
