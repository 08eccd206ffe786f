/*
 * Connects a paragraph spacing control to its caller and to the document. A value the user picks
 * is passed to the callback. UpdateFromSource reads the paragraph spacing of the selected nodes in
 * a package and pushes the resulting state.
 */
using System;
using System.Reactive.Subjects;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Properties;
using Dratanor.Oak.UI.Modules;
using Dratanor.Oak.UI.ViewModels.ToolboxEdits.Sources;

namespace Dratanor.Oak.UI.ViewModels.ToolboxEdits.Properties
{
    /// <summary>
    /// Passes the paragraph spacing the user picks to its callback, and reports the spacing of
    /// the selected nodes from each package.
    /// </summary>
    public sealed class ToolboxParagraphSpacingSelectorSource : IToolboxDoubleSource
    {
        private readonly Action<double> _stateChangedCallback;
        private readonly Subject<IToolboxDoubleControlState> _stateChangedFromSource = new Subject<IToolboxDoubleControlState>();

        public ToolboxParagraphSpacingSelectorSource(Action<double> stateChangedCallback)
        {
            // The callback is required, because every pick the user makes goes through it.
            _stateChangedCallback = stateChangedCallback ?? throw new ArgumentNullException(nameof(stateChangedCallback));
        }

        public IObservable<IToolboxDoubleControlState> StateChangedFromSource => _stateChangedFromSource;

        public void ChangeStateFromTarget(double value)
        {
            _stateChangedCallback.Invoke(value);
        }

        public void UpdateFromSource(ISyntaxPackageResult result, ISyntaxNodeSelector selector)
        {
            if (selector == null)
            {
                throw new ArgumentNullException(nameof(selector));
            }

            // The spacing is read as a double property, and only subscribers that are already
            // attached see the resulting state.
            _stateChangedFromSource.OnNext(ToolboxDoubleControlStateModule.StateFromSource<ParagraphSpacingProperty>(result, selector));
        }
    }
}
