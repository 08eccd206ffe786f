using System;
using Dratanor.Library.Commands;
using Dratanor.Library.MVVM;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Commands;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Modification.Calculation;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.Resources;
using Dratanor.Oak.Core.Theming;
using Dratanor.Oak.UI.ViewModels.PropertyEdits;

namespace Dratanor.Oak.UI.ViewModels.Modifiers
{
    /// <summary>
    /// Builds the editor of one condition's value of a calculated value: a colour, or the style
    /// (background colour and font settings) of a conditional style. An edit sends the condition with
    /// its new value as <see cref="ChangeCalculatedValueConditionCommand{T}"/> of the modifier.
    /// </summary>
    public sealed class CalculatedValueConditionFactory
    {
        private readonly IColorSwatchSource _colorSource;
        private readonly IStatefulCommandHandlerContainer _commands;
        private readonly IFontFamilySource _fontFamilySource;
        private readonly IFontRepository _fontRepository;

        public CalculatedValueConditionFactory(IProjectPipeline projectPipeline, IStatefulCommandHandlerContainer commands,
            IColorSwatchSource colorSource, IFontRepository fontRepository, IFontFamilySource fontFamilySource)
        {
            _commands = commands ?? throw new ArgumentNullException(nameof(commands));
            _colorSource = colorSource ?? throw new ArgumentNullException(nameof(colorSource));
            _fontRepository = fontRepository ?? throw new ArgumentNullException(nameof(fontRepository));
            _fontFamilySource = fontFamilySource ?? throw new ArgumentNullException(nameof(fontFamilySource));
        }

        /// <summary>
        /// Null for a value that has no editor here (the icon and image containers).
        /// </summary>
        public IViewModel CreateValueEditor<TValue>(CalculatedValueCondition<TValue> condition, ModifierKey modifierKey)
        {
            switch (condition.Value)
            {
                case IColorPointer color:
                    return new ColorPointerPropertyEditVM(_colorSource, color)
                    {
                        SetValueCommand = new RelayCommand<IColorPointer>(v => Change(condition.WithValue((TValue)(object)v), modifierKey))
                    };
                case CalculatedValueStyleContainer style:
                    return new FontSettingsContainerPropertyEditVM(style.FontSettings, _colorSource, _fontRepository, _fontFamilySource)
                    {
                        SetValueCommand = new RelayCommand<Core.Modification.Modifiers.Settings.FontSettingsContainer>(v =>
                            Change(condition.WithValue((TValue)(object)style.WithFontSettingsContainer(v)), modifierKey))
                    };
                default:
                    return null;
            }
        }

        private void Change<TValue>(CalculatedValueCondition<TValue> condition, ModifierKey modifierKey)
        {
            _commands.Bake(new ChangeCalculatedValueConditionCommand<TValue>(condition, modifierKey)).Execute();
        }
    }
}
