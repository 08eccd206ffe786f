/*
 * View model for the minimum and maximum of a date category axis. Each bound is edited by a date
 * editor inside an axis value editor, which is wrapped in a warning decorator. When a bound
 * changes, its decorator's command computes the value to keep and emits a copy of the whole axis
 * settings with only that bound replaced. When a bound is switched into Manual mode, it is seeded
 * from the date range of the plot's current results. UpdateValue pushes new settings back down
 * into both decorators.
 */
using Dratanor.Dynamic.Settings;
using System;
using System.Linq;
using System.Windows.Input;
using Dratanor.Library.Commands;
using Dratanor.Library.Extensions;
using Dratanor.Library.MVVM;
using Dratanor.Oak.Core.Enums;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.PlotRendering;
using Dratanor.Oak.Core.Plotting;
using Dratanor.Oak.Core.Processes;

namespace Dratanor.Oak.UI.ViewModels.PropertyEdits
{
    public sealed class DateCategoryAxisPropertyEditVM :
        ViewModelBase,
        IPropertyEditVM<ICategoryAxisSettings>
    {
        private readonly PlotDefinitionKey _plotDefinitionKey;

        private readonly IResultInspector _resultInspector;

        private DateCategoryAxisSettings _dateCategoryAxis;

        public DateCategoryAxisPropertyEditVM(DateCategoryAxisSettings dateCategoryAxis, PlotDefinitionKey plotDefinitionKey, IResultInspector resultInspector)
        {
            _dateCategoryAxis = dateCategoryAxis ?? throw new ArgumentNullException(nameof(dateCategoryAxis));
            _plotDefinitionKey = plotDefinitionKey;
            _resultInspector = resultInspector
                    ?? throw new ArgumentNullException(nameof(resultInspector));

            // The date template starts from the current maximum date. The axis value editor gets
            // the full modable value, so it also has the current mode.
            var maxTemplate = new DatePropertyEditVM(_dateCategoryAxis.MaxValue.Value);
            var maxDecoratorVm = new AxisValuePropertyEditVM<DateTime>(
                    _dateCategoryAxis.MaxValue,
                    template: maxTemplate
                );
            ValueAxisMaxProperty = new WarningPropertyDecoratorVM<ModableValue<DateTime, AxisValueMode>>(maxDecoratorVm)
            {
                SetValueCommand = new RelayCommand<ModableValue<DateTime, AxisValueMode>>(x =>
                    {
                        var settings = CalculateNewMaxValue(x);

                        // The with-expression copies the stored settings, so the emitted object
                        // keeps the current minimum and changes only MaxValue.
                        SetValueCommand?.Execute(_dateCategoryAxis with { MaxValue = settings });
                    }
                )
            };

            var minTemplate = new DatePropertyEditVM(_dateCategoryAxis.MinValue.Value);
            var minDecoratorVm = new AxisValuePropertyEditVM<DateTime>(
                    _dateCategoryAxis.MinValue,
                    template: minTemplate
                );
            ValueAxisMinProperty = new WarningPropertyDecoratorVM<ModableValue<DateTime, AxisValueMode>>(minDecoratorVm)
            {
                SetValueCommand = new RelayCommand<ModableValue<DateTime, AxisValueMode>>(x =>
                {
                    var settings = CalculateNewMinValue(x);
                    
                    // This mirrors the maximum: the copy keeps the current MaxValue and replaces
                    // only MinValue.
                    SetValueCommand?.Execute(_dateCategoryAxis with { MinValue = settings });
                })
            };
        }

        public ICommand? SetValueCommand { get; set; }

        public WarningPropertyDecoratorVM<ModableValue<DateTime, AxisValueMode>> ValueAxisMaxProperty { get; }
        public WarningPropertyDecoratorVM<ModableValue<DateTime, AxisValueMode>> ValueAxisMinProperty { get; }

        private ModableValue<DateTime, AxisValueMode> CalculateNewMaxValue(ModableValue<DateTime, AxisValueMode> value)
        {
            // A value is seeded only on the change from a non-Manual mode into Manual. Any other
            // edit is returned unchanged. For example, if this plot's results contain two date
            // category axes with maxima A and B, and B is later, then B becomes the manual
            // maximum.
            if (_dateCategoryAxis.MaxValue.Mode != AxisValueMode.Manual
            && value.Mode is AxisValueMode.Manual)
            {
                var vectorData = _resultInspector.FindVectorArrangeDataForPlot(_plotDefinitionKey);
                var highValue = vectorData
                        .Select(x => (x.Space as ICategoricalPlotSpace)?.CategoryAxis)
                        .OfType<DateCategoryAxis>()
                        .Select(x => x.MaxValue)
                        .DefaultIfEmpty(DateTime.Now.AddYears(1))
                        .Max();

                return ModableValue<DateTime, AxisValueMode>.Create(highValue, AxisValueMode.Manual);
            }

            return value;
        }

        private ModableValue<DateTime, AxisValueMode> CalculateNewMinValue(ModableValue<DateTime, AxisValueMode> value)
        {
            // This is the same transition rule as for the maximum. It takes the earliest MinValue
            // across the plot's date category axes. If there are none, it falls back to one year
            // before now.
            if (_dateCategoryAxis.MinValue.Mode != AxisValueMode.Manual
            && value.Mode is AxisValueMode.Manual)
            {
                var vectorData = _resultInspector.FindVectorArrangeDataForPlot(_plotDefinitionKey);
                var lowValue = vectorData
                        .Select(x => (x.Space as ICategoricalPlotSpace)?.CategoryAxis)
                        .OfType<DateCategoryAxis>()
                        .Select(x => x.MinValue)
                        .DefaultIfEmpty(DateTime.Now.AddYears(-1))
                        .Min();

                return ModableValue<DateTime, AxisValueMode>.Create(lowValue, AxisValueMode.Manual);
            }

            return value;
        }

        public void UpdateValue(ICategoryAxisSettings value)
        {
            // Category axis settings of any other type are ignored, and both bound editors keep
            // their current values.
            if (value is not DateCategoryAxisSettings dateCategoryAxis) return;

            // The settings are stored before the children are updated, so later with-copies in the
            // bound commands start from the new settings.
            _dateCategoryAxis = dateCategoryAxis;

            ValueAxisMinProperty.UpdateValue(_dateCategoryAxis.MinValue);
            ValueAxisMaxProperty.UpdateValue(_dateCategoryAxis.MaxValue);
        }
    }
}
