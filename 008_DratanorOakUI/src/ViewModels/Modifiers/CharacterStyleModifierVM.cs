/*
 * Subscribes to the results the modifier observer reports for one modifier of a page object and
 * shows the text colour and font size of each. The first result builds two mode editors, and later
 * results only update their values. The colour editor also offers Automatic, while font size
 * offers only Manual and Inherit. Each edit rewrites the held modifier through its With method and
 * hands the whole new modifier to SetValueCommand.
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
using Dratanor.Oak.Core.Theming;
using Dratanor.Oak.UI.Services;
using Dratanor.Oak.UI.ViewModels.PropertyEdits;

namespace Dratanor.Oak.UI.ViewModels.Modifiers
{
    /// <summary>
    /// Editor for the character style a modifier sets on text: its colour and font size.
    /// The view model factory creates it; Set binds it to a modifier of a page object, whose results
    /// it then follows (the first one builds the editors). Each edit sends the modifier with that
    /// setting replaced through SetValueCommand.
    /// </summary>
    public sealed class CharacterStyleModifierVM : ViewModelBase, IPropertyEditVM<IModifierResult, IModifier>, IInjectableViewModel, IDisposable
    {
        private readonly IModifierObserver _modifierObserver;
        /// <summary>
        /// Holds at most one subscription; calling Set again disposes the previous one first.
        /// </summary>
        private readonly SerialDisposable _subscription = new();
        private readonly IColorSwatchSourceFactory _colorSourceFactory;
        /// <summary>
        /// The latest modifier, from either a result or a local edit; each edit is applied to it.
        /// </summary>
        private CharacterStyleModifier _modifier;

        public CharacterStyleModifierVM(IModifierObserver modifierObserver, IColorSwatchSourceFactory colorSourceFactory)
        {
            _modifierObserver = modifierObserver ?? throw new ArgumentNullException(nameof(modifierObserver));
            _colorSourceFactory = colorSourceFactory ?? throw new ArgumentNullException(nameof(colorSourceFactory));
        }

        private bool _isBuilt;

        public PropertyModeEditVM<IColorPointer> ColorProperty { get; private set; }

        public PropertyModeEditVM<double> FontSizeProperty { get; private set; }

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
            // A result that carries any other modifier type fails this cast.
            _modifier = (CharacterStyleModifier)value.Modifier;
            if (_isBuilt)
            {
                ColorProperty.UpdateValue(_modifier.Color);
                FontSizeProperty.UpdateValue(_modifier.FontSize);
                return;
            }
            _isBuilt = true;
            // Automatic picks a colour that contrasts with the background.
            ColorProperty = new PropertyModeEditVM<IColorPointer>(_modifier.Color,
                new ColorPointerPropertyEditVM(_colorSourceFactory.Create(), _modifier.Color.Value),
                SettingMode.Automatic, SettingMode.Manual, SettingMode.Inherit)
            {
                SetValueCommand = ChangeCommand<ModableValue<IColorPointer>>((m, v) => m.WithColor(v))
            };
            // The number editor is given steps of 1 and 4 and a range of 1 to 400; for example,
            // one large step up from 12 gives 16.
            FontSizeProperty = new PropertyModeEditVM<double>(_modifier.FontSize,
                new NumberPropertyEditVM(_modifier.FontSize.Value) { SmallChange = 1, LargeChange = 4, MinValue = 1, MaxValue = 400 },
                SettingMode.Manual, SettingMode.Inherit)
            {
                SetValueCommand = ChangeCommand<ModableValue<double>>((m, v) => m.WithFontSize(v))
            };
            // The properties have no notifying setters, so these calls tell bindings that the
            // editors now exist.
            OnPropertyChanged(nameof(ColorProperty));
            OnPropertyChanged(nameof(FontSizeProperty));
        }

        private ICommand ChangeCommand<TValue>(Func<CharacterStyleModifier, TValue, CharacterStyleModifier> modifierChange)
        {
            return new RelayCommand<TValue>(value =>
            {
                // The result is stored before it is sent, so a colour edit followed by a size edit
                // reaches the owner as one modifier carrying both changes. If SetValueCommand is
                // null, the change stays local.
                _modifier = modifierChange(_modifier, value);
                SetValueCommand?.Execute(_modifier);
            });
        }
    }
}
