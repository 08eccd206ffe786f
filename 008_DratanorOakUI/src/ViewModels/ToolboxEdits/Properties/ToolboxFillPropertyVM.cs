using System;
using System.Reactive.Linq;
using Dratanor.Events;
using Dratanor.Library.MVVM;
using Dratanor.Oak.Core.Theming;
using Dratanor.Oak.UI.Controls;
using Dratanor.Oak.UI.EventArguments;
using Dratanor.Oak.UI.ViewModels.ToolboxEdits.Sources;

namespace Dratanor.Oak.UI.ViewModels.ToolboxEdits.Properties
{
    /// <summary>
    /// Keeps a fill colour picker and its source in step both ways: picks go to the source, source states go to the context.
    /// </summary>
    public sealed class ToolboxFillPropertyVM
        : ViewModelBase
        , IDisposable
    {
        #region Fields

        private readonly IDisposable _subscription;

        private readonly IToolboxFillColorSource _source;

        #endregion

        #region Constructors

        public static ToolboxFillPropertyVM Create(IColorSwatchSource colorSwatchSource, IToolboxFillColorSource source)
        {
            return new ToolboxFillPropertyVM(source, new ToolboxColorControlContext(), ColorPickerSource.FromStructuredSource(colorSwatchSource));
        }

        public ToolboxFillPropertyVM(IToolboxFillColorSource source, IToolboxColorControlContext context, IColorPickerSource colorSource)
        {
            _source = source ?? throw new ArgumentNullException(nameof(source));
            Context = context ?? throw new ArgumentNullException(nameof(context));
            ColorSource = colorSource ?? throw new ArgumentNullException(nameof(colorSource));

            _subscription = System.Reactive.Disposables.StableCompositeDisposable.Create(
                Context.StateChanged.From<IToolboxControlState, PropertyStateChangedEventArgs>()
                    .Subscribe(OnContextStateChanged),
                _source.StateChangedFromSource.Subscribe(OnStateChangeFromSource));
        }

        #endregion

        #region Properties

        /// <summary>
        /// The colours offered to pick from: the page's theme, standard, recent and custom colours.
        /// </summary>
        public IColorPickerSource ColorSource { get; }

        public IToolboxColorControlContext Context { get; }

        #endregion

        #region Event Handling

        private void OnContextStateChanged(PropertyStateChangedEventArgs args)
        {
            // Only the user's picks go to the source; a state from the source would echo back.
            if (args.Origin != StateChangedOrigin.Target) return;

            if (Context.State != ToolboxControlState.Normal || Context.ColorPointer == null)
            {
                return;
            }

            _source.ChangeStateFromTarget(Context.ColorPointer);
        }

        private void OnStateChangeFromSource(IToolboxColorControlState state)
        {
            Context.SetStateFromSource(state);
        }

        #endregion

        #region Disposal

        public void Dispose()
        {
            _subscription.Dispose();
        }

        #endregion
    }
}
