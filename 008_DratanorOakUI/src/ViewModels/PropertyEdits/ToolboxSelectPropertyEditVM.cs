/*
 * A generic selection editor that copies the given options into an observable list, shows that
 * list read-only, and tracks one selected OptionVM. A selection made through SelectedOption is
 * forwarded to SetValueCommand only when it actually changes to a non-null option. Update and
 * UpdateValue move the selection without calling the command. Options are matched to values with
 * Equals. The non-generic abstract base lets other code hold any instance without knowing TOption.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using Dratanor.Library.MVVM;

namespace Dratanor.Oak.UI.ViewModels.PropertyEdits
{
	public abstract class ToolboxSelectPropertyEditVM : ViewModelBase
	{
	}

	public class ToolboxSelectPropertyEditVM<TOption> : ToolboxSelectPropertyEditVM, IPropertyEditVM<TOption>
	{
		private readonly ObservableCollection<OptionVM<TOption>> _options;
		private OptionVM<TOption>? _selectedOption;

		public ToolboxSelectPropertyEditVM(TOption? selectedOption, IEnumerable<OptionVM<TOption>> options)
		{
			_options = new ObservableCollection<OptionVM<TOption>>(options);
			Options = new ReadOnlyObservableCollection<OptionVM<TOption>>(_options);

			// A null value or an empty option list leaves nothing selected instead of searching.
			if (selectedOption is null || !_options.Any())
			{
				_selectedOption = null;
				return;
			}

			// Single throws if no option equals the value, or if two or more do.
			_selectedOption = _options.Single(x => x.Value.Equals(selectedOption));
		}

		public ReadOnlyObservableCollection<OptionVM<TOption>> Options { get; }

		public Type OptionType { get; }

		public OptionVM<TOption>? SelectedOption
		{
			get => _selectedOption;
			set
			{
				if (SetAndNotifyPropertyChanged(ref _selectedOption, value) && _selectedOption is not null)
					SetValueCommand?.Execute(_selectedOption.Value);
			}
		}

		public ICommand? SetValueCommand { get; set; }

		public void UpdateOptions(IEnumerable<OptionVM<TOption>> options)
		{
			// Clearing does not reset _selectedOption, so it can still point at a removed option
			// until UpdateValue runs.
			_options.Clear();
			foreach (var optionVM in options) _options.Add(optionVM);
		}

		public void Update(TOption value, IEnumerable<OptionVM<TOption>> options)
		{
			// Options are replaced first so that the value is matched against the new list.
			UpdateOptions(options);
			UpdateValue(value);
		}

		public void UpdateValue(TOption value)
		{
			// SingleOrDefault yields null when nothing matches, which clears the selection, but it
			// still throws on duplicate matches.
			var newWidth = value is null ? null : _options.SingleOrDefault(x => x.Value.Equals(value));
			SetAndNotifyPropertyChanged(ref _selectedOption, newWidth, nameof(SelectedOption));
		}
	}
}
