/*
 * Connects a font colour control to its caller and to the document. A picked colour goes unchanged
 * to the callback. UpdateFromSource reads the foreground property of the selected nodes in a
 * package and pushes the resulting colour state.
 */
using System;
using System.Reactive.Subjects;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Properties;
using Dratanor.Oak.Core.Theming;
using Dratanor.Oak.UI.Modules;
using Dratanor.Oak.UI.ViewModels.ToolboxEdits.Sources;

namespace Dratanor.Oak.UI.ViewModels.ToolboxEdits.Properties
{
    /// <summary>
    /// Passes a font colour the user picks to its callback, and reports the font colour of the selected nodes from each package.
    /// </summary>
    public sealed class ToolboxFontColorSelectorSource : IToolboxFontColorSource
    {
        private readonly Action<IColorPointer> _stateChangedCallback;
        private readonly Subject<IToolboxColorControlState> _stateChangedFromSource = new Subject<IToolboxColorControlState>();

        public ToolboxFontColorSelectorSource(Action<IColorPointer> stateChangedCallback)
        {
            // The callback is required, because every change the user picks goes through it.
            _stateChangedCallback = stateChangedCallback ?? throw new ArgumentNullException(nameof(stateChangedCallback));
        }

        public IObservable<IToolboxColorControlState> StateChangedFromSource => _stateChangedFromSource;

        public void ChangeStateFromTarget(IColorPointer value)
        {
            _stateChangedCallback.Invoke(value);
        }

        public void UpdateFromSource(ISyntaxPackageResult result, ISyntaxNodeSelector selector)
        {
            if (selector == null)
            {
                throw new ArgumentNullException(nameof(selector));
            }

            // Font colour is read from the foreground property, not from a property named for the
            // font, and only subscribers already attached see the state.
            _stateChangedFromSource.OnNext(ToolboxColorControlStateModule.ColorStateFromSource<ForegroundProperty>(result, selector));
        }
    }
}
