using Dratanor.Dynamic.Settings;
using Dratanor.Library.Commands;
using Dratanor.Library.MVVM;
using Dratanor.Oak.Core.Enums;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Plotting;
using Dratanor.Oak.Core.PlotRendering;
using Dratanor.Oak.Core.Processes;
using System;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Input;

namespace Dratanor.Oak.UI.ViewModels.PropertyEdits
{
	/// <summary>
	/// PropertyEdit for ValueCategoryAxis.
	/// </summary>
	public sealed class ValueCategoryAxisPropertyEditVM : ViewModelBase, IPropertyEditVM<ICategoryAxisSettings>
	{
		private readonly PlotDefinitionKey _plotDefinitionKey;
		private readonly IResultInspector _resultInspector;
		private ValueCategoryAxisSettings _valueCategoryAxis;

		/// <summary>
		/// Initializes a new instance of the <see cref="ValueCategoryAxisPropertyEditVM"/> class.
		/// </summary>
		/// <param name="valueCategoryAxis">The ValueCategoryAxisSettings to read/write.</param>
		/// <param name="plotDefinitionKey">The plotDefinitionKey for the current binding.</param>
		/// <param name="resultInspector">Plot result access interface.</param>
		public ValueCategoryAxisPropertyEditVM(ValueCategoryAxisSettings valueCategoryAxis, PlotDefinitionKey plotDefinitionKey,
			IResultInspector resultInspector)
		{
			_valueCategoryAxis = valueCategoryAxis ?? throw new ArgumentNullException(nameof(valueCategoryAxis));
			_plotDefinitionKey = plotDefinitionKey;
			_resultInspector = resultInspector ?? throw new ArgumentNullException(nameof(resultInspector));

			// The editor is seeded with the current maximum. Its local name says "Min" but it
			// edits the maximum.
			var valueMinNumberViewModel = new NumberPropertyEditVM(_valueCategoryAxis.MaxValue.Value);
			ValueAxisMaxProperty = new WarningPropertyDecoratorVM<ModableValue<double,AxisValueMode>>(new AxisValuePropertyEditVM<double>(_valueCategoryAxis.MaxValue,valueMinNumberViewModel))
			{
				SetValueCommand = new RelayCommand<ModableValue<double, AxisValueMode>>(x =>
				{
					// Commands chain upward: the child editor reports a changed bound, and this
					// raises a whole new settings object with that bound replaced.
					SetValueCommand?.Execute(_valueCategoryAxis.WithMaxValue(CalculateNewMax(x)));
				})
			};

			// The editor is seeded with the current minimum. Its local name says "Max" but it
			// edits the minimum.
			var valueMaxNumberViewModel = new NumberPropertyEditVM(_valueCategoryAxis.MinValue.Value);
			ValueAxisMinProperty = new WarningPropertyDecoratorVM<ModableValue<double, AxisValueMode>>(
				new AxisValuePropertyEditVM<double>(_valueCategoryAxis.MinValue, valueMaxNumberViewModel))
			{
				SetValueCommand = new RelayCommand<ModableValue<double, AxisValueMode>>(x =>
				{
					SetValueCommand?.Execute(_valueCategoryAxis.WithMinValue(CalculateNewMin(x)));
				})
			};

			// The major tick spacing is never negative in the editor, so the lower limit is zero.
			var valueMajorNumberViewModel = new NumberPropertyEditVM(_valueCategoryAxis.MajorValue.Value){ MinValue = 0};

			// The major spacing offers only Automatic and Manual. Max and min use AxisValueMode
			// instead.
			ValueAxisMajorProperty = new PropertyModeEditVM<double>(_valueCategoryAxis.MajorValue, valueMajorNumberViewModel, SettingMode.Automatic, SettingMode.Manual)
			{
				SetValueCommand = new RelayCommand<ModableValue<double>>(x =>
				{
					SetValueCommand?.Execute(_valueCategoryAxis.WithMajorValue(CalculateNewMajorValue(x)));
				})
			};
		}

		/// <inheritdoc cref="IPropertyEditVM.SetValueCommand"/>
		public ICommand SetValueCommand { get; set; }

		/// <summary>
		/// A value is filled in only when the mode switches into Manual. An edit made while
		/// already Manual passes through unchanged.
		/// </summary>
		private ModableValue<double> CalculateNewMajorValue(ModableValue<double> value)
		{
			if (_valueCategoryAxis.MajorValue.Mode != SettingMode.Manual && value.Mode == SettingMode.Manual)
			{
				// The largest major tick across every value axis in the plot data is used. With no
				// value axes, DefaultIfEmpty makes it 0, so ticks at 1 and 2.5 give 2.5.
				return
					ModableValue<double>.Create(_resultInspector.FindVectorArrangeDataForPlot(_plotDefinitionKey).Select(x => (x.Space as ICategoricalPlotSpace)?.CategoryAxis)
							.OfType<ValueCategoryAxis>().Select(x => x.MajorTick).DefaultIfEmpty(0).Max(),
						SettingMode.Manual);
			}

			return value;
		}
		/// <summary>
		/// Switching max to Manual fixes it at the largest current axis maximum, so the plot keeps
		/// its visible range. With no value axes the value becomes 0.
		/// </summary>
		private ModableValue<double, AxisValueMode> CalculateNewMax(ModableValue<double, AxisValueMode> value)
		{
			if (_valueCategoryAxis.MaxValue.Mode != AxisValueMode.Manual && value.Mode == AxisValueMode.Manual)
			{
				return ModableValue<double, AxisValueMode>.Create(_resultInspector.FindVectorArrangeDataForPlot(_plotDefinitionKey).Select(x => (x.Space as ICategoricalPlotSpace)?.CategoryAxis)
						.OfType<ValueCategoryAxis>().Select(x => x.MaxValue).DefaultIfEmpty(0).Max(), AxisValueMode.Manual);
			}

			return value;
		}
		/// <summary>
		/// Min takes the smallest current axis minimum, for example -3 from -3 and 0. With no value
		/// axes the value becomes 0.
		/// </summary>
		private ModableValue<double, AxisValueMode> CalculateNewMin(ModableValue<double, AxisValueMode> value)
		{
			if (_valueCategoryAxis.MinValue.Mode != AxisValueMode.Manual && value.Mode == AxisValueMode.Manual)
			{
				var returnVal = ModableValue<double, AxisValueMode>.Create(_resultInspector.FindVectorArrangeDataForPlot(_plotDefinitionKey).Select(x => (x.Space as ICategoricalPlotSpace)?.CategoryAxis)
						.OfType<ValueCategoryAxis>().Select(x => x.MinValue).DefaultIfEmpty(0).Min(), AxisValueMode.Manual);
				return returnVal;
			}

			return value;
		}

		/// <summary>
		/// Gets the PropertyModeEditVM for ValueAxisMajorProperty
		/// </summary>
		public PropertyModeEditVM<double> ValueAxisMajorProperty { get;}

		/// <summary>
		/// Gets the AxisProperty for ValueAxisMaxProperty
		/// </summary>
		public WarningPropertyDecoratorVM<ModableValue<double, AxisValueMode>> ValueAxisMaxProperty { get; }

		/// <summary>
		/// Gets the AxisProperty for ValueAxisMinProperty
		/// </summary>
		public WarningPropertyDecoratorVM<ModableValue<double, AxisValueMode>> ValueAxisMinProperty { get; }

		/// <inheritdoc cref="IPropertyEditVM.UpdateValue"/>
		public void UpdateValue(ICategoryAxisSettings value)
		{
			// Settings of another axis kind are ignored, and the editors keep their last values.
			if (!(value is ValueCategoryAxisSettings valueCategoryAxisSettings))
			{
				return;
			}
			// The field is replaced before the children update. The Calculate methods compare
			// against it to detect a switch into Manual.
			_valueCategoryAxis = valueCategoryAxisSettings;
			ValueAxisMinProperty.UpdateValue(_valueCategoryAxis.MinValue);
			ValueAxisMajorProperty.UpdateValue(_valueCategoryAxis.MajorValue);
			ValueAxisMaxProperty.UpdateValue(_valueCategoryAxis.MaxValue);
		}
	}
}
