/*
 * Presents an enum-typed setting as a list of selectable items for a view. The options come from
 * the caller or from every value of TOption, and the constructor picks the one equal to the
 * initial value. Choosing an item from the view passes its value to SetValueCommand, while
 * UpdateValue and UpdateSelectedMode take in outside state without running the command.
 */
using Dratanor.Dynamic.Settings;
using Dratanor.Library.Helpers;
using Dratanor.Library.MVVM;
using Dratanor.Oak.Core.Enums;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;

namespace Dratanor.Oak.UI.ViewModels.PropertyEdits
{
    public sealed class EnumPropertyEditVM<TOption> : EnumPropertyEditVM
        , IPropertyEditVM<TOption>
        where TOption : struct, IComparable
    {
        public EnumPropertyEditVM(TOption selectedOption) : this(selectedOption, AutoCreateOptions())
        {           
        }

        public SettingMode SelectedMode { get; private set; }

        public class ItemVM
        {
            public ItemVM(TOption value, string name)
            {
                Value = value;
                Name = name;
            }

            public string Name { get; }

            public TOption Value { get; }

            /// <summary>
            /// Items are equal by Value alone, so the name plays no part when options are matched.
            /// </summary>
            public override bool Equals(object obj) => obj is ItemVM itemVM ? this.Value.Equals(itemVM.Value) : false;

            public override int GetHashCode()
            {
                return unchecked(((-244751520 * -1521134295) + EqualityComparer<string>.Default.GetHashCode(Name)) * -1521134295 + Value.GetHashCode());
            }
        }

        public EnumPropertyEditVM(TOption selectedOption, IEnumerable<ItemVM> options)
        {
            // The generic constraints cannot require an enum, so this runtime check rejects other
            // structs such as int.
            if (!typeof(TOption).IsEnum)
            {
                throw new ArgumentException("TOption must be Enum");
            }

            this.Options = options;
            // Single throws when no option, or more than one, compares equal to selectedOption, so
            // the options must hold the initial value exactly once.
            this._selectedOption = this.Options.Single(x => x.Value.CompareTo(selectedOption) == 0);
        }

        public IEnumerable<ItemVM> Options { get; }

        private ItemVM _selectedOption;
        public ItemVM SelectedOption
        {
            get => _selectedOption;
            set
            {
                this.SetAndNotifyPropertyChanged(ref _selectedOption, value);
                // The command receives the item's TOption value rather than the ItemVM.
                this.SetValueCommand?.Execute(_selectedOption.Value);
            }
        }

        public ICommand SetValueCommand { get; set; }

        private static IEnumerable<ItemVM> AutoCreateOptions()
        {
            // The query is deferred, so each enumeration of Options calls CreateOption again and
            // yields new ItemVM objects.
            return Enum.GetValues(typeof(TOption)).Cast<TOption>().Select(CreateOption);
        }

        public void UpdateSelectedMode(SettingMode selectedMode)
        {
            SelectedMode = selectedMode;
            OnPropertyChanged(nameof(SelectedMode));
        }

        public void UpdateValue(TOption value)
        {
            var itemVM = Options.Single(x => x.Value.CompareTo(value) == 0);
            // Unlike the SelectedOption setter, this does not run SetValueCommand, so a value from
            // outside is shown without being sent back.
            this.SetAndNotifyPropertyChanged(ref _selectedOption, itemVM);
        }
    }
}
