/*
 * Subscribes to the results the modifier observer reports for one modifier of a page object and
 * shows the alignment each result holds. The first result creates a horizontal and a vertical mode
 * editor, each offering Manual or Inherit. Later results only push new values into those editors.
 * An edit in either editor rewrites the held modifier through its With method and passes the whole
 * new modifier to SetValueCommand, so the owner receives a complete modifier rather than a single
 * setting.
 */
using System;
using System.Reactive.Disposables;
using System.Windows.Input;
using Dratanor.Dynamic.Settings;
using Dratanor.Elements.Primitives;
using Dratanor.Library.Commands;
using Dratanor.Library.MVVM;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Processes.Observers;
using Dratanor.Oak.UI.Services;
using Dratanor.Oak.UI.ViewModels.PropertyEdits;

namespace Dratanor.Oak.UI.ViewModels.Modifiers
{
    /// <summary>
    /// Editor for the horizontal and vertical alignment a modifier sets.
    /// The view model factory creates it; Set binds it to a modifier of a page object, whose results
    /// it then follows (the first one builds the editors). Each edit sends the modifier with that
    /// setting replaced through SetValueCommand.
    /// </summary>
    public sealed class AlignmentModifierVM : ViewModelBase, IPropertyEditVM<IModifierResult, IModifier>, IInjectableViewModel, IDisposable
    {
        private readonly IModifierObserver _modifierObserver;
        /// <summary>
        /// Holds one live subscription at a time; assigning a new one disposes the previous, so
        /// calling Set again follows only the newest modifier.
        /// </summary>
        private readonly SerialDisposable _subscription = new();
        /// <summary>
        /// The latest modifier, taken from either the last result or the last local edit; each edit
        /// builds on it.
        /// </summary>
        private AlignmentModifier _modifier;

        public AlignmentModifierVM(IModifierObserver modifierObserver)
        {
            _modifierObserver = modifierObserver ?? throw new ArgumentNullException(nameof(modifierObserver));
        }

        /// <summary>
        /// Set by the first result; the editor properties stay null until then.
        /// </summary>
        private bool _isBuilt;

        public PropertyModeEditVM<HorizontalAlignment> HorizontalAlignmentProperty { get; private set; }

        public PropertyModeEditVM<VerticalAlignment> VerticalAlignmentProperty { get; private set; }

        public ICommand SetValueCommand { get; set; }

        public void Dispose()
        {
            _subscription.Dispose();
        }

        public void Set(PageObjectKey pageObjectKey, ModifierKey modifierKey)
        {
            _subscription.Disposable = _modifierObserver.GetModifierResult(pageObjectKey, modifierKey).Subscribe(UpdateValue);
        }

        public void UpdateValue(IModifierResult value)
        {
            // A result whose modifier is not an AlignmentModifier fails this cast.
            _modifier = (AlignmentModifier)value.Modifier;
            if (_isBuilt)
            {
                HorizontalAlignmentProperty.UpdateValue(_modifier.HorizontalAlignment);
                VerticalAlignmentProperty.UpdateValue(_modifier.VerticalAlignment);
                return;
            }
            _isBuilt = true;
            HorizontalAlignmentProperty = new PropertyModeEditVM<HorizontalAlignment>(_modifier.HorizontalAlignment,
                new HorizontalAlignmentPropertyEditVM(_modifier.HorizontalAlignment.Value), SettingMode.Manual, SettingMode.Inherit)
            {
                SetValueCommand = ChangeCommand<ModableValue<HorizontalAlignment>>((m, v) => m.WithHorizontalAlignment(v))
            };
            VerticalAlignmentProperty = new PropertyModeEditVM<VerticalAlignment>(_modifier.VerticalAlignment,
                new VerticalAlignmentPropertyEditVM(_modifier.VerticalAlignment.Value), SettingMode.Manual, SettingMode.Inherit)
            {
                SetValueCommand = ChangeCommand<ModableValue<VerticalAlignment>>((m, v) => m.WithVerticalAlignment(v))
            };
            // The properties have no change notification of their own, so bindings learn of the
            // new editors only through these calls.
            OnPropertyChanged(nameof(HorizontalAlignmentProperty));
            OnPropertyChanged(nameof(VerticalAlignmentProperty));
        }

        private ICommand ChangeCommand<TValue>(Func<AlignmentModifier, TValue, AlignmentModifier> modifierChange)
        {
            return new RelayCommand<TValue>(value =>
            {
                // The changed modifier is stored first, so a second edit made before the next
                // result arrives keeps the first one. For example, picking Center for the
                // horizontal alignment gives a modifier with Center and the unchanged vertical
                // alignment. If SetValueCommand is null, the edit stays local.
                _modifier = modifierChange(_modifier, value);
                SetValueCommand?.Execute(_modifier);
            });
        }
    }
}
