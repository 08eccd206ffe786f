/*
 * Follows the results the modifier observer reports for one modifier of a page object and shows
 * which edges get a border, along with their colour and thickness. The first result builds three
 * plain editors that offer no setting mode to choose. Later results only update the values of
 * those editors. Each edit rewrites the held modifier through its With method and hands the whole
 * new modifier to SetValueCommand.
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
using Dratanor.Oak.Core.Tables;
using Dratanor.Oak.Core.Theming;
using Dratanor.Oak.UI.Services;
using Dratanor.Oak.UI.ViewModels.PropertyEdits;

namespace Dratanor.Oak.UI.ViewModels.Modifiers
{
    /// <summary>
    /// Editor for the borders a modifier draws around cells: which edges, their colour and thickness.
    /// The view model factory creates it; Set binds it to a modifier of a page object, whose results
    /// it then follows (the first one builds the editors). Each edit sends the modifier with that
    /// setting replaced through SetValueCommand.
    /// </summary>
    public sealed class BorderModifierVM : ViewModelBase, IPropertyEditVM<IModifierResult, IModifier>, IInjectableViewModel, IDisposable
    {
        private readonly IModifierObserver _modifierObserver;
        /// <summary>
        /// Keeps one subscription at a time; a new Set disposes the old one, and Dispose ends the
        /// current one.
        /// </summary>
        private readonly SerialDisposable _subscription = new();
        private readonly IColorSwatchSourceFactory _colorSourceFactory;
        /// <summary>
        /// The newest modifier, replaced by each result and by each local edit.
        /// </summary>
        private BorderModifier _modifier;

        public BorderModifierVM(IModifierObserver modifierObserver, IColorSwatchSourceFactory colorSourceFactory)
        {
            _modifierObserver = modifierObserver ?? throw new ArgumentNullException(nameof(modifierObserver));
            _colorSourceFactory = colorSourceFactory ?? throw new ArgumentNullException(nameof(colorSourceFactory));
        }

        /// <summary>
        /// Until the first result this is false, and all three editor properties are null.
        /// </summary>
        private bool _isBuilt;

        public DefaultPropertyEditVM<BorderSwitch> BorderSwitchProperty { get; private set; }

        public DefaultPropertyEditVM<IColorPointer> ColorProperty { get; private set; }

        public DefaultPropertyEditVM<double> ThicknessProperty { get; private set; }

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
            // A result whose modifier is not a BorderModifier fails this cast.
            _modifier = (BorderModifier)value.Modifier;
            if (_isBuilt)
            {
                BorderSwitchProperty.UpdateValue(_modifier.BorderSwitch);
                ColorProperty.UpdateValue(_modifier.Color);
                ThicknessProperty.UpdateValue(_modifier.Thickness);
                return;
            }
            _isBuilt = true;
            BorderSwitchProperty = new DefaultPropertyEditVM<BorderSwitch>(new BorderPropertyEditVM(_modifier.BorderSwitch))
            {
                SetValueCommand = ChangeCommand<BorderSwitch>((m, v) => m.WithBorderSwitch(v))
            };
            // The swatch source is created once, when the editors are built, and the colour editor
            // keeps it for all later updates.
            ColorProperty = new DefaultPropertyEditVM<IColorPointer>(new ColorPointerPropertyEditVM(_colorSourceFactory.Create(), _modifier.Color))
            {
                SetValueCommand = ChangeCommand<IColorPointer>((m, v) => m.WithColor(v))
            };
            ThicknessProperty = new DefaultPropertyEditVM<double>(new ThicknessPropertyEditVM(_modifier.Thickness))
            {
                SetValueCommand = ChangeCommand<double>((m, v) => m.WithThickness(v))
            };
            // These calls are needed because the setters do not notify, so bindings would not
            // otherwise see the new editors.
            OnPropertyChanged(nameof(BorderSwitchProperty));
            OnPropertyChanged(nameof(ColorProperty));
            OnPropertyChanged(nameof(ThicknessProperty));
        }

        private ICommand ChangeCommand<TValue>(Func<BorderModifier, TValue, BorderModifier> modifierChange)
        {
            return new RelayCommand<TValue>(value =>
            {
                // Each edit starts from the last stored modifier. Changing the colour and then the
                // thickness therefore yields one modifier that carries both changes, even before
                // the observer reports back.
                _modifier = modifierChange(_modifier, value);
                SetValueCommand?.Execute(_modifier);
            });
        }
    }
}
