/*
 * A number editor view model for binding that holds one double value along with its slider bounds,
 * steps, tick settings and a preview format. Writing Value from the binding stores and announces
 * it, then hands the new number to SetValueCommand. UpdateValue only stores and announces, so it
 * can show a value pushed in from outside without sending it back through the command.
 * SelectedMode changes only through UpdateSelectedMode.
 */
using Dratanor.Dynamic.Settings;
using System.Windows.Input;
using Dratanor.Library.MVVM;
using Dratanor.Oak.Core.Enums;

namespace Dratanor.Oak.UI.ViewModels.PropertyEdits
{
	/// <summary>
	/// Numeric editor whose limits default to the full double range with 1 and 0.1 steps;
	/// SelectedMode starts unset until UpdateSelectedMode is called.
	/// </summary>
	public class
		ToolboxNumberPropertyEditVM : ViewModelBase, IPropertyEditVM<double>, IPropertyEditWithSettingMode
	{
		private double _value;
		private bool _isSnapToTickEnabled;
		private double _largeChange = 1;

		private double _maxValue = double.MaxValue;

		private double _minValue = double.MinValue;

		/// <summary>
		/// This is a .NET custom format with group separators and one decimal place, so 1234.56
		/// previews as "1,234.6".
		/// </summary>
		private string _previewFormat = "#,0.0";

		private double _smallChange = 0.1;

		private double _tickFrequency = 1;

		public SettingMode SelectedMode { get; private set; }

		public ToolboxNumberPropertyEditVM(double value)
		{
			_value = value;
		}

		public bool IsSnapToTickEnabled
		{
			get => _isSnapToTickEnabled;
			set => SetAndNotifyPropertyChanged(ref _isSnapToTickEnabled, value);
		}

		public double LargeChange
		{
			get => _largeChange;
			set => SetAndNotifyPropertyChanged(ref _largeChange, value);
		}

		public double MaxValue
		{
			get => _maxValue;
			set => SetAndNotifyPropertyChanged(ref _maxValue, value);
		}

		public double MinValue
		{
			get => _minValue;
			set => SetAndNotifyPropertyChanged(ref _minValue, value);
		}

		public string PreviewFormat
		{
			get => _previewFormat;
			set => SetAndNotifyPropertyChanged(ref _previewFormat, value);
		}

		public ICommand? SetValueCommand { get; set; }

		public double SmallChange
		{
			get => _smallChange;
			set => SetAndNotifyPropertyChanged(ref _smallChange, value);
		}

		public double TickFrequency
		{
			get => _tickFrequency;
			set => SetAndNotifyPropertyChanged(ref _tickFrequency, value);
		}

		public double Value
		{
			get => _value;
			set
			{
				SetAndNotifyPropertyChanged(ref _value, value);
				// The return value of the set is not checked, so the command runs even when the
				// new value equals the old one. When no command is assigned, the edit stays local.
				SetValueCommand?.Execute(_value);
			}
		}

		public void UpdateSelectedMode(SettingMode selectedMode)
		{
			SelectedMode = selectedMode;
			// An auto-property with a private setter raises nothing by itself, so the change is
			// announced here.
			OnPropertyChanged(nameof(SelectedMode));
		}

		public void UpdateValue(double value)
		{
			// Passing nameof(Value) makes bindings on Value refresh, and bypassing the setter
			// keeps SetValueCommand from firing.
			SetAndNotifyPropertyChanged(ref _value, value, nameof(Value));
		}
	}
}
