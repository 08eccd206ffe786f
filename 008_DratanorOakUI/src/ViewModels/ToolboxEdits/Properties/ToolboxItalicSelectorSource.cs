/*
 * Connects an italic toggle to text. Checking the toggle sends italic to the callback, and
 * unchecking it sends the normal style. UpdateFromSource turns the style of the selected nodes in
 * a package into a toggle state. That state is pushed through StateChangedFromSource.
 */
using System;
using System.Reactive.Subjects;
using System.Windows;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.UI.Modules;
using Dratanor.Oak.UI.ViewModels.ToolboxEdits.Sources;

namespace Dratanor.Oak.UI.ViewModels.ToolboxEdits.Properties
{
    /// <summary>
    /// The italic toggle's source: checked means italic, unchecked the normal style.
    /// </summary>
    public sealed class ToolboxItalicSelectorSource : IToolboxToggleSource
    {
        private readonly Action<FontStyle> _stateChangedCallback;
        private readonly Subject<IToolboxToggleControlState> _stateChangedFromSource = new Subject<IToolboxToggleControlState>();

        public ToolboxItalicSelectorSource(Action<FontStyle> stateChangedCallback)
        {
            // The callback is required, because every change the user makes goes through it.
            _stateChangedCallback = stateChangedCallback ?? throw new ArgumentNullException(nameof(stateChangedCallback));
        }

        public IObservable<IToolboxToggleControlState> StateChangedFromSource => _stateChangedFromSource;

        public void ChangeStateFromTarget(bool isChecked)
        {
            // Only italic or normal is ever written, so an oblique style cannot be set from here.
            _stateChangedCallback.Invoke(isChecked ? FontStyles.Italic : FontStyles.Normal);
        }

        public void UpdateFromSource(ISyntaxPackageResult result, ISyntaxNodeSelector selector)
        {
            if (selector == null)
            {
                throw new ArgumentNullException(nameof(selector));
            }

            // The reading rule lives in the module, and the state goes only to subscribers
            // attached at this moment.
            _stateChangedFromSource.OnNext(ToolboxItalicSelectorSourceModule.StateFromSource(result, selector));
        }
    }
}
