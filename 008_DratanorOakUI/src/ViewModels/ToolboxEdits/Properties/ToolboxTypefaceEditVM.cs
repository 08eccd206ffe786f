/*
 * Keeps a typeface toolbox context and a typeface source in step, and offers a font gallery for
 * picking a font. The constructor resolves the active page's theme font once and builds the
 * gallery, whose pick command sends the chosen font through SetFont. Set attaches a source and
 * subscribes in both directions: target-side context changes go to the source, and source changes
 * update the context and SelectedTypeface. Until Set is called there is no source, so context
 * changes and gallery picks send nothing.
 */
using System;
using System.Reactive;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Windows.Input;
using Dratanor.Events;
using Dratanor.Foundation;
using Dratanor.Library.Commands;
using Dratanor.Library.MVVM;
using Dratanor.Library.Serializable.Typography;
using Dratanor.Oak.Core;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.OptionProviders;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.Resources;
using Dratanor.Oak.Core.Theming;
using Dratanor.Oak.UI.EventArguments;
using Dratanor.Oak.UI.Services;
using Dratanor.Oak.UI.ViewModels.ToolboxEdits.Sources;

#pragma warning disable SA1600

namespace Dratanor.Oak.UI.ViewModels.ToolboxEdits.Properties
{
    public sealed class ToolboxTypefaceEditVM
        : ViewModelBase
        , IDisposable
        , IInjectableViewModel
    {
        #region Fields

        private readonly ISessionFontRepository _fontRepository;
        private readonly ThemeFontFamilyReference _pageFontFamilyReference;
        private IToolboxTypefaceSource _source;
        private readonly SerialDisposable _subscription = new SerialDisposable();

        #endregion

        #region Constructors

        public ToolboxTypefaceEditVM(
            ISessionFontRepository fontRepository,
            IWindow window,
            IProjectPipeline projectPipeline,
            IProjectInspection projectInspection)
        {
            _fontRepository = fontRepository;

            // Resolved once here, so a later change of active page does not update it; the call
            // throws when the page settings give no font family source.
            _pageFontFamilyReference = GetThemeFontFamilyReference(
                _fontRepository, window, projectPipeline, projectInspection);

            Context = new ToolboxTypefaceContext();
            // The gallery starts with the Invalid key, and picking a font in it calls SetFont.
            FontGalleryVM = new FontGalleryVM(
                FontFamilyKey.Invalid,
                _pageFontFamilyReference,
                _fontRepository,
                new RelayCommand<FontFamilyKey>(SetFont));
        }

        #endregion

        #region Properties

        /// <summary>
        /// Assigned from outside; SetFont runs it after sending a font and skips it when it is
        /// unset.
        /// </summary>
        public ICommand ClosePopupCommand { get; set; }

        public ToolboxTypefaceContext Context { get; }

        public FontGalleryVM FontGalleryVM { get; }

        public IFontFamilyReference SelectedTypeface => GetFontFamilyReference(Context.Value);

        #endregion

        #region Static

        private static ThemeFontFamilyReference GetThemeFontFamilyReference(
            ISessionFontRepository fontRepository,
            IWindow window,
            IProjectPipeline projectPipeline,
            IProjectInspection projectInspection)
        {
            // Uses the active page's settings when there is an active page key and that page is
            // found; a null at either step falls back to the last input's default page settings.
            var pageSettings = window.ActivePageKey
                                   ?.Pipe(x => projectInspection.FindPage(projectPipeline.LastInput, x))
                                   ?.Pipe(x => x.Settings) ?? projectPipeline.LastInput.DefaultPageSettings;

            var themeFontFamilySource = pageSettings.Pipe(x => x.GetFontFamilySource());
            if (themeFontFamilySource == null)
            {
                throw new InvalidOperationException("Cannot find the font family source");
            }

            var themeFontFamilyReference =
                fontRepository.ResolveReference(themeFontFamilySource.Body)
                    .PipeMaybe(x => new ThemeFontFamilyReference(x.DisplayName, x.FontFamily));

            // When the repository cannot resolve the source, a placeholder with an empty font
            // family is returned. For example, an invariant name "Serif" gives the display name
            // "Serif <missing>".
            return themeFontFamilyReference
                .GetValueOrDefault(
                    new ThemeFontFamilyReference(
                        themeFontFamilySource.Body.InvariantName + " <missing>",
                        Maybe<ImmutableFontFamily>.Empty));
        }

        #endregion

        #region Event Handling

        private void OnContextStateChanged(PropertyStateChangedEventArgs args)
        {
            if (args.Origin != StateChangedOrigin.Target) return;

            if (Context.State != ToolboxControlState.Normal)
            {
                return;
            }

            // The source is null until Set has been called.
            if (_source == null)
            {
                return;
            }

            var state = Context.Value;

            _source.ChangeStateFromTarget(state);
        }

        private void OnStateChangeFromSource(IToolboxEditorState<FontFamilyKey> state)
        {
            Context.SetStateFromSource(state);
            // SelectedTypeface is computed from Context.Value on each read, so its change has to
            // be announced here.
            OnPropertyChanged(nameof(SelectedTypeface));
        }

        #endregion

        #region Disposal

        public void Dispose()
        {
            _subscription.Dispose();
        }

        #endregion

        /// <summary>
        /// Maps a key to a reference: Invalid gives null, ResolveFromPresentation gives the page
        /// theme font found at construction, and any other key is looked up in the repository,
        /// giving null when it cannot be resolved.
        /// </summary>
        public IFontFamilyReference GetFontFamilyReference(FontFamilyKey key)
        {
            if (key == FontFamilyKey.Invalid)
            {
                return null;
            }

            if (key == FontFamilyKey.ResolveFromPresentation)
            {
                return _pageFontFamilyReference;
            }

            var x = _fontRepository.ResolveReference(key);
            return x.HasValue ? x.Value : null;
        }

        public void SetFont(FontFamilyKey value)
        {
            // The value goes straight to the source, not through Context.
            _source?.ChangeStateFromTarget(value);
            ClosePopupCommand?.Execute(null);
        }

        public void Set(IToolboxTypefaceSource source)
        {
            _source = source;

            // Assigning to the SerialDisposable disposes the previous pair of subscriptions, so
            // calling Set again moves both directions to the new source without leaving the old
            // handlers attached.
            _subscription.Disposable = StableCompositeDisposable.Create(
                Context.StateChanged
                    .From<IToolboxControlState, PropertyStateChangedEventArgs>()
                    .Subscribe(OnContextStateChanged),
                _source.StateChangedFromSource
                    .Subscribe(OnStateChangeFromSource));
        }
    }
}
