/*
 * Connects a bold toggle to text. Checking or unchecking the toggle passes a font weight to the
 * caller's callback. UpdateFromSource turns the weight of the selected nodes in a package into a
 * toggle state. That state is pushed to StateChangedFromSource. The two directions share nothing
 * but this object.
 */
using System;
using System.Reactive.Subjects;
using Dratanor.Library.Serializable.Typography;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Properties;
using Dratanor.Oak.UI.Modules;
using Dratanor.Oak.UI.ViewModels.ToolboxEdits.Sources;

namespace Dratanor.Oak.UI.ViewModels.ToolboxEdits.Properties
{
    /// <summary>
    /// The bold toggle's source: checked means bold weight, unchecked normal weight.
    /// </summary>
    public sealed class ToolboxBoldSelectorSource : IToolboxToggleSource
    {
        private readonly Action<System.Windows.FontWeight> _stateChangedCallback;
        private readonly Subject<IToolboxToggleControlState> _stateChangedFromSource = new Subject<IToolboxToggleControlState>();

        public ToolboxBoldSelectorSource(Action<System.Windows.FontWeight> stateChangedCallback)
        {
            // The callback is required, because every change the user makes goes through it.
            _stateChangedCallback = stateChangedCallback ?? throw new ArgumentNullException(nameof(stateChangedCallback));
        }

        public IObservable<IToolboxToggleControlState> StateChangedFromSource => _stateChangedFromSource;

        public void ChangeStateFromTarget(bool isChecked)
        {
            // There are only two outcomes: bold when checked and normal when unchecked, so any
            // other weight is never written from here.
            _stateChangedCallback.Invoke(isChecked ? FontWeights.Bold : FontWeights.Normal);
        }

        public void UpdateFromSource(ISyntaxPackageResult result, ISyntaxNodeSelector selector)
        {
            if (selector == null)
            {
                throw new ArgumentNullException(nameof(selector));
            }

            // Any weight from bold up checks the toggle.
            var state = ToolboxSourceStateModule.StateFromSource<FontWeight, FontWeightProperty, bool>(
                result,
                selector,
                (result, path) => result.ResolveValue<FontWeight, FontWeightProperty>(path) >= FontWeights.Bold);

            // The Subject keeps no value, so only subscribers already attached receive this state.
            // The state's status and its bool value are copied into a toggle state together.
            _stateChangedFromSource.OnNext(new ToolboxToggleControlState(state.State, state.Value));
        }
    }
}
