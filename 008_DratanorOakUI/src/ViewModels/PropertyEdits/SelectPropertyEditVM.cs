/*
 * Keeps a fixed option list and the selected option, found by value equality. The view's
 * SelectedOption setter sends only a real change to a non-null option. Both UpdateValue overloads
 * and UpdateSelectedMode only refresh what is shown.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using Dratanor.Dynamic.Settings;
using Dratanor.Library.MVVM;

namespace Dratanor.Oak.UI.ViewModels.PropertyEdits
{
    /// <summary>
    /// Picks one of a list of options. Selecting sends the option's value through
    /// SetValueCommand; UpdateValue only shows a value set elsewhere.
    /// </summary>
    public sealed class SelectPropertyEditVM<TOption> : ViewModelBase, IPropertyEditVM<TOption>, IPropertyEditWithSettingMode
    {
        private OptionVM<TOption> _selectedOption;
        /// <summary>
        /// The mode stays Manual until an owner reports another one through UpdateSelectedMode.
        /// </summary>
        private SettingMode _selectedMode = SettingMode.Manual;

        public SelectPropertyEditVM(TOption selectedOption, IEnumerable<OptionVM<TOption>> options)
        {
            // The options are copied into a list once, so a lazy source is enumerated only here.
            Options = options.ToList();
            // The constructor sends nothing; the starting value just becomes the selection, or
            // none if no option matches.
            _selectedOption = Find(selectedOption);
        }

        public IReadOnlyList<OptionVM<TOption>> Options { get; }

        public SettingMode SelectedMode => _selectedMode;

        public OptionVM<TOption> SelectedOption
        {
            get => _selectedOption;
            set
            {
                // A value is sent only when SetAndNotifyPropertyChanged reports a change to a
                // non-null option, so clearing the selection sends nothing.
                if (SetAndNotifyPropertyChanged(ref _selectedOption, value) && value != null)
                    SetValueCommand?.Execute(value.Value);
            }
        }

        public ICommand SetValueCommand { get; set; }

        private OptionVM<TOption> Find(TOption value)
        {
            // Null, or a value equal to no option, yields no selection; among duplicates, the
            // first equal option wins.
            return value == null ? null : Options.FirstOrDefault(x => EqualityComparer<TOption>.Default.Equals(x.Value, value));
        }

        public void UpdateSelectedMode(SettingMode selectedMode)
        {
            SetAndNotifyPropertyChanged(ref _selectedMode, selectedMode, nameof(SelectedMode));
        }

        public void UpdateValue(TOption value)
        {
            SetAndNotifyPropertyChanged(ref _selectedOption, Find(value), nameof(SelectedOption));
        }

        /// <summary>
        /// A null value, as when the selected objects disagree, shows no selection.
        /// </summary>
        public void UpdateValue<T>(T? value) where T : struct
        {
            // A value whose type is not TOption also shows no selection.
            SetAndNotifyPropertyChanged(ref _selectedOption, value.HasValue && value.Value is TOption option ? Find(option) : null, nameof(SelectedOption));
        }
    }
}
