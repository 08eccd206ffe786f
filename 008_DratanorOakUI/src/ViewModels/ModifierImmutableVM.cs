/*
 * Shows one modifier from a page object's modifier stack as a read-only row: its name, icon,
 * enabled style and whether it has warnings. Set chooses which modifier is shown and subscribes to
 * its result stream. Each result updates the display properties and is also kept for hover
 * highlighting. Mouse enter pushes a highlight of the modifier on its page object, and mouse leave
 * pushes an empty highlight. The commands exist only after Set has been called, and Dispose ends
 * the current subscription.
 */
using Dratanor.Library;
using Dratanor.Library.Commands;
using Dratanor.Library.Meta;
using Dratanor.Library.MVVM;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Processes.Highlighting;
using Dratanor.Oak.Core.Processes.Observers;
using Dratanor.Oak.Core.Services;
using Dratanor.Oak.UI.Behaviors;
using Dratanor.Oak.UI.Services;
using System;
using System.Reactive.Disposables;
using System.Reactive.Subjects;
using System.Windows.Input;

namespace Dratanor.Oak.UI.ViewModels
{
    public class ModifierImmutableVM
        : ViewModelBase, IDisposable, IInjectableViewModel, IViewable
    {
        /// <summary>
        /// This is -1 until Set runs. It is updated on every Set call, even when the key pair has
        /// not changed.
        /// </summary>
        public int StackIndex { get; private set; } = -1;

        private readonly IHighlightPipeline _highlightPipeline;
        private readonly IModifierNameResolver _modifierNameResolverService;
        private readonly IModifierObserver _modifierObserver;
        /// <summary>
        /// Holds the latest result, starting as null, so OnMouseEnter can read it directly. The
        /// observer stream feeds it and OnModifierChanged reads it.
        /// </summary>
        private readonly BehaviorSubject<IModifierResult?> _modifier = new(null);
        /// <summary>
        /// Assigning a new disposable disposes the previous one, so switching modifiers drops the
        /// old subscriptions.
        /// </summary>
        private readonly SerialDisposable _subscription = new();
        
        private bool _hasWarnings;
        private HighlightState _highlightState;
        private AbstractIcons _icon;
        private bool _isSelected;
        private ModifierImmutableVMState? _modifierVMState;
        private string _name = string.Empty;
        private AntStyleState _styleState;

        public ModifierImmutableVM(
            IModifierObserver modifierObserver,
            IModifierNameResolver modifierNameResolverService,
            IHighlightPipeline highlightPipeline)
        {
            _modifierObserver = modifierObserver;
            _modifierNameResolverService = modifierNameResolverService;
            _highlightPipeline = highlightPipeline;
        }

        public bool HasWarnings
        {
            get => _hasWarnings;
            set => SetAndNotifyPropertyChanged(ref _hasWarnings, value);
        }

        public HighlightState HighlightState
        {
            get => _highlightState;
            set => SetAndNotifyPropertyChanged(ref _highlightState, value);
        }

        public AbstractIcons Icon
        {
            get => _icon;
            set => SetAndNotifyPropertyChanged(ref _icon, value);
        }

        public bool IsSelected
        {
            get => _isSelected;
            set => SetAndNotifyPropertyChanged(ref _isSelected, value);
        }

        public IModifier? Modifier => _modifier.Value?.Modifier;
        public ICommand MouseEnterCommand { get; private set; }
        public ICommand MouseLeaveCommand { get; private set; }

        public string Name
        {
            get => _name;
            set => SetAndNotifyPropertyChanged(ref _name, value);
        }

        public AntStyleState StyleState
        {
            get => _styleState;
            set => SetAndNotifyPropertyChanged(ref _styleState, value);
        }

        private AntStyleState CalculateState(IModifier? modifier)
        {
            return modifier!.ModifierCore.Visible
                ? AntStyleState.Active
                : AntStyleState.Disabled;
        }

        private void OnModifierChanged(IModifierResult? result)
        {
            // The subject's initial null, or any null result, leaves the display as it is.
            if (result == null)
            {
                return;
            }

            IModifier modifier = result.Modifier;

            StyleState = CalculateState(modifier);
            Name = _modifierNameResolverService.ResolveName(modifier.GetKey());
            Icon = modifier.Icon;

            // For example, a result with two warnings sets this to true, and an empty array sets
            // it to false.
            HasWarnings = result.Warnings.Length > 0;
        }

        private void OnMouseEnter()
        {
            IModifierResult? result = _modifier.Value;

            // Hovering before any result has arrived pushes no highlight.
            if (result == null)
            {
                return;
            }

            IModifier modifier = result.Modifier;
            var pageObjectKey = result.PageObjectResult.ModifiablePageObject.Key;

            _highlightPipeline.Push(PageHighlight.Highlight(ModifierHighlight.Create(modifier, pageObjectKey)));
        }

        public void Dispose()
        {
            _subscription.Dispose();
        }

        public void Set(PageObjectKey pageObjectKey, ModifierKey modifierKey, int stackIndex)
        {
            StackIndex = stackIndex;

            var newState = new ModifierImmutableVMState(pageObjectKey, modifierKey);

            // Rebinding is skipped when the same page object and modifier are set again, for
            // example when the row is reused at a new stack index. In that case the subscriptions
            // and commands are not rebuilt.
            if (_modifierVMState == null || !_modifierVMState.Equals(newState))
            {
                _modifierVMState = newState;

                MouseEnterCommand = new RelayCommand(OnMouseEnter);
                MouseLeaveCommand = new RelayCommand(() => { _highlightPipeline.Push(PageHighlight.Empty); });

                // Subscribing to the subject replays its current value at once. On a rebind, that
                // value is still the previous modifier's result until the new stream emits.
                IDisposable subscription1 = _modifier.Subscribe(OnModifierChanged);
                IDisposable subscription2 = _modifierObserver.GetModifierResult(pageObjectKey, modifierKey).Subscribe(_modifier);

                _subscription.Disposable = StableCompositeDisposable.Create(subscription1, subscription2);
            }
        }

        /// <summary>
        /// The record's value equality lets Set compare the stored key pair with the new one.
        /// </summary>
        private record ModifierImmutableVMState(PageObjectKey PageObjectKey, ModifierKey ModifierKey);
    }
}
