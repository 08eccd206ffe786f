/*
 * Wraps one font settings container in an editor with two child editors, one for the colour and
 * one for the size. Each child's command builds a new container from the stored one, with only its
 * own setting replaced. It then stores that container and passes it on through SetValueCommand.
 * UpdateValue runs the other way: it takes a container from outside and pushes its fields down to
 * both children without sending anything back. The stored container must stay current so that, for
 * example, a colour edit made after a size edit keeps the new size.
 */
using System;
using System.Windows.Input;
using Dratanor.Dynamic.Settings;
using Dratanor.Library.Commands;
using Dratanor.Library.MVVM;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Modification.Modifiers.Settings;
using Dratanor.Oak.Core.Resources;
using Dratanor.Oak.Core.Theming;
using Dratanor.Oak.UI.ViewModels.PropertyEdits;

namespace Dratanor.Oak.UI.ViewModels.Modifiers
{
    /// <summary>
    /// Edits the font settings of a modifier as one container: a change of the colour or the size
    /// sends the whole container with that setting replaced.
    /// </summary>
    public sealed class FontSettingsContainerPropertyEditVM : ViewModelBase, IPropertyEditVM<FontSettingsContainer>
    {
        /// <summary>
        /// Holds the latest container, whether it came from an edit or from UpdateValue. Every edit
        /// starts from it.
        /// </summary>
        private FontSettingsContainer _container;

        public FontSettingsContainerPropertyEditVM(FontSettingsContainer container, IColorSwatchSource colorSource,
            IFontRepository fontRepository, IFontFamilySource fontFamilySource)
        {
            _container = container ?? throw new ArgumentNullException(nameof(container));
            FontRepository = fontRepository ?? throw new ArgumentNullException(nameof(fontRepository));
            FontFamilySource = fontFamilySource ?? throw new ArgumentNullException(nameof(fontFamilySource));

            // The colour editor works only on the plain colour value. Every colour it sends is
            // wrapped as Manual, so picking a colour always leaves any linked mode.
            FontColorProperty = new ColorPointerPropertyEditVM(colorSource, container.FontColor.Value)
            {
                SetValueCommand = new RelayCommand<IColorPointer>(v =>
                    Change(_container.WithFontColor(ModableValue.Create(v, LinkedColorMode.Manual))))
            };

            // The size editor works with a mode, offering Manual and Inherit. The number ranges
            // from 1 to 400, with steps of 1 and 4.
            FontSizeProperty = new PropertyModeEditVM<double>(container.FontSize,
                new NumberPropertyEditVM(container.FontSize.Value) { SmallChange = 1, LargeChange = 4, MinValue = 1, MaxValue = 400 },
                SettingMode.Manual, SettingMode.Inherit)
            {
                SetValueCommand = new RelayCommand<ModableValue<double>>(v => Change(_container.WithFontSize(v)))
            };
        }

        public ColorPointerPropertyEditVM FontColorProperty { get; }

        public IFontFamilySource FontFamilySource { get; }

        public IFontRepository FontRepository { get; }

        public PropertyModeEditVM<double> FontSizeProperty { get; }

        public ICommand SetValueCommand { get; set; }

        private void Change(FontSettingsContainer container)
        {
            // The container is stored before the command runs. The next edit then builds on this
            // one even when no SetValueCommand has been set.
            _container = container;
            SetValueCommand?.Execute(container);
        }

        /// <summary>
        /// SetValueCommand does not run here, so a value pushed in from outside is not echoed back
        /// as an edit.
        /// </summary>
        public void UpdateValue(FontSettingsContainer value)
        {
            _container = value;
            FontColorProperty.UpdateValue(value.FontColor.Value);
            FontSizeProperty.UpdateValue(value.FontSize);
        }
    }
}
