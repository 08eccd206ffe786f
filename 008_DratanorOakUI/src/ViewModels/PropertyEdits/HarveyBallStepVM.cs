/*
 * View model for one step of a Harvey ball, a pie icon showing a fraction, whose value is either
 * calculated automatically or entered manually. The step's FractionKey selects a pie icon from a
 * static table and a segment icon from where the numerator lies. User edits pass from the
 * PropertyModeEditVM through OnModableValueChanged and leave as a new HarveyBallStep on
 * SetValueCommand. Values from the source come back through UpdateValueFromSource, which replaces
 * the held step and refreshes the editor.
 */
using System.Diagnostics.CodeAnalysis;
using Dratanor.Dynamic.Settings;
using Dratanor.Library.Commands;
using Dratanor.Library.Meta;
using Dratanor.Library.MVVM;
using Dratanor.Library.Serializable.References;
using Dratanor.Oak.Core.Enums;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Modification.Modifiers;
using System.Collections.Immutable;

namespace Dratanor.Oak.UI.ViewModels.PropertyEdits
{
    public class HarveyBallStepVM : ViewModelBase
    {
        /// <summary>
        /// Built once per type and shared by every instance; read only through GetIcon.
        /// </summary>
        private static readonly ImmutableDictionary<FractionKey, AbstractIcons> s_icons = CreateIconsDictionary();
        private readonly NumberPropertyEditVM _numberPropertyVm;
        private readonly FractionKey _stepKey;
        private HarveyBallStep _step;

        public HarveyBallStepVM(FractionKey stepKey)
        {
            _stepKey = stepKey;
            // Until UpdateValueFromSource supplies a real step, the step starts in Automatic mode
            // with no explicit value.
            _step = new HarveyBallStep(stepKey, ModableValue<double>.Automatic());

            Icon = GetIcon(_stepKey);
            SegmentIcon = CalculateSegmentIcon(_stepKey);

            // Starts at 0 and is bounded by the full double range, so the editor allows any finite
            // number.
            _numberPropertyVm = new NumberPropertyEditVM(0)
            {
                MinValue = double.MinValue,
                MaxValue = double.MaxValue
            };
            ValueProperty = new PropertyModeEditVM<double>(
                ModableValue<double>.Automatic(),
                _numberPropertyVm,
                SettingMode.Automatic,
                SettingMode.Manual
            )
            {
                SetValueCommand = new RelayCommand<ModableValue<double>>(OnModableValueChanged)
            };
        }

        /// <summary>
        /// NaN until the first UpdateValueFromSource call. This property keeps the raw calculated
        /// value, even when it is NaN or infinite.
        /// </summary>
        private double _calculatedStedValue = double.NaN;
        public double CalculatedStepValue
        {
            [return: NotNull]
            get => _calculatedStedValue;
            set => SetAndNotifyPropertyChanged(ref _calculatedStedValue, value);
        }

        public int? CurrentStep => _step.CurrentStep;

        public AbstractIcons Icon { get; }
        public AbstractIcons SegmentIcon { get; }

        public RelayCommand<HarveyBallStep> SetValueCommand { get; set; }

        public HarveyBallStep Step { get => _step; }

        public int? TotalSteps => _step.TotalSteps;

        public PropertyModeEditVM<double> ValueProperty { get; }

        /// <summary>
        /// A numerator of 0 picks the first icon, a numerator equal to the denominator (for example
        /// 2/2) picks the second, and any other fraction (for example 1/3) picks the third.
        /// </summary>
        private static AbstractIcons CalculateSegmentIcon(FractionKey key)
        {
            if (key.Nominator == 0) return AbstractIcons.D00OfTheIndividualSeventhDirectionsOfSpace;
            if (key.Nominator == key.Denominator) return AbstractIcons.C111OfTheIndividualSeventhDirectionsOfSpace;
            return AbstractIcons.X11OfTheIndividualSeventhDirectionsOfSpace;
        }

        /// <summary>
        /// Maps fixed fractions with denominators 2, 3, 4, 5, 6 and 8 to pie icons. Only listed
        /// keys resolve, and Add throws if a key is duplicated.
        /// </summary>
        private static ImmutableDictionary<FractionKey, AbstractIcons> CreateIconsDictionary()
        {
            var builder = ImmutableDictionary.CreateBuilder<FractionKey, AbstractIcons>();

            builder.Add(new FractionKey(0, 2), AbstractIcons.D01OneHalfCirclepie24);
            builder.Add(new FractionKey(1, 2), AbstractIcons.D02TwoHalfsCirclepie36);
            builder.Add(new FractionKey(2, 2), AbstractIcons.D03FullCirclepie48);

            builder.Add(new FractionKey(1, 3), AbstractIcons.D08OneThirdCirclepie96);
            builder.Add(new FractionKey(2, 3), AbstractIcons.D09TwoThirdCirclepie108);

            builder.Add(new FractionKey(1, 4), AbstractIcons.D13OneQuarterCirclepie156);
            builder.Add(new FractionKey(3, 4), AbstractIcons.D15ThreeQuarterCirclepie180);

            builder.Add(new FractionKey(1, 5), AbstractIcons.D18OneFifthCirclepie216);
            builder.Add(new FractionKey(2, 5), AbstractIcons.D19TwoFifthCirclepie228);
            builder.Add(new FractionKey(3, 5), AbstractIcons.D20ThreeFifthCirclepie240);
            builder.Add(new FractionKey(4, 5), AbstractIcons.D21FourFifthCirclepie252);

            builder.Add(new FractionKey(1, 6), AbstractIcons.D24OneSixthCirclepie288);
            builder.Add(new FractionKey(5, 6), AbstractIcons.D28FiveSixthCirclepie324);

            builder.Add(new FractionKey(1, 8), AbstractIcons.D31OneEighthCirclepie372);
            builder.Add(new FractionKey(3, 8), AbstractIcons.D33ThreeEightsCirclepie396);
            builder.Add(new FractionKey(5, 8), AbstractIcons.D35FiveEightsCirclepie420);
            builder.Add(new FractionKey(7, 8), AbstractIcons.D37SevenEightsCirclepie444);


            return builder.ToImmutable();
        }

        /// <summary>
        /// Any key the lookup does not find falls back to AbstractIcons.None rather than throwing.
        /// </summary>
        private static AbstractIcons GetIcon(FractionKey key)
        {
            if (!s_icons.TryGetValue(key, out var icon))
            {
                return AbstractIcons.None;
            }

            return icon;
        }

        /// <summary>
        /// Builds a new step from the current one with the edited value and hands it to the owner.
        /// _step itself changes only when UpdateValueFromSource is called.
        /// </summary>
        private void OnModableValueChanged(ModableValue<double> value)
        {
            HarveyBallStep ret = Step.WithModableValue(value);

            SetValueCommand?.Execute(ret);

            OnPropertyChanged(nameof(Step));
            OnPropertyChanged(nameof(CurrentStep));
            OnPropertyChanged(nameof(TotalSteps));
        }

        /// <summary>
        /// Replaces the held step with the source's step, then shows either its own value (Manual)
        /// or the calculated one (Automatic).
        /// </summary>
        internal void UpdateValueFromSource(HarveyBallStep step, double calculatedStepValue)
        {
            _step = step;
            CalculatedStepValue = calculatedStepValue;
            var modVal = step.ModableValue;

            if (step.ModableValue.Mode == SettingMode.Automatic)
            {
                // For example, a calculated NaN shows as Automatic(0) in the editor, while
                // CalculatedStepValue, which was set before this check, stays NaN.
                if (double.IsNaN(calculatedStepValue) || double.IsInfinity(calculatedStepValue))
                {
                    calculatedStepValue = 0;
                }

                modVal = ModableValue<double>.Automatic(calculatedStepValue);
            }

            ValueProperty.UpdateValue(modVal);
        }
    }
}
