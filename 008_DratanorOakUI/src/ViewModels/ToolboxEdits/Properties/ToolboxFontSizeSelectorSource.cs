/*
 * Connects a font size toolbox control to its data in both directions. Values chosen in the
 * control go to the constructor's callback, and syntax results are turned into control states that
 * are pushed to subscribers of StateChangedFromSource.
 */
using System;
using System.Reactive.Subjects;
using Dratanor.Foundation;
using Dratanor.Oak.Core.SyntaxStructure;

namespace Dratanor.Oak.UI.ViewModels.ToolboxEdits.Properties
{
    public sealed partial class ToolboxFontSizeSelectorSource : IToolboxDoubleSource
    {
        private readonly Action<double> _stateChangedCallback;
        private readonly Subject<IToolboxDoubleControlState> _stateChangedFromSource;

        public ToolboxFontSizeSelectorSource(Action<double> stateChangedCallback)
        {
            // A Subject delivers each state only to observers subscribed at that moment, and
            // earlier states are not replayed.
            _stateChangedFromSource = new Subject<IToolboxDoubleControlState>();
            _stateChangedCallback = stateChangedCallback;
        }

        public IObservable<IToolboxDoubleControlState> StateChangedFromSource => _stateChangedFromSource;

        public void ChangeStateFromTarget(double value)
        {
            _stateChangedCallback.Invoke(value);
        }

        public void UpdateFromSource(Maybe<ISyntaxPackageResult> resultCandidate, ISyntaxNodeSelector selector)
        {
            // The selector is checked before any state is computed or published.
            if (selector == null)
            {
                throw new ArgumentNullException(nameof(selector));
            }

            _stateChangedFromSource.OnNext(StateFromSource(resultCandidate, selector));
        }
    }
}
