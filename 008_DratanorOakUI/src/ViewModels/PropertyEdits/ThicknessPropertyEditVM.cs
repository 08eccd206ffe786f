/*
 * Holds a fixed list of line thicknesses in points and tracks which one is selected for a property
 * editor. The constructor and UpdateValue look up the option whose value is close to the given
 * number and write the backing field directly, so SetValueCommand does not run. Only assigning
 * SelectedOption, as a bound view does, runs the command with the new value. If no option matches,
 * the selection becomes null.
 */
using System.Linq;
using System.Windows.Input;
using Dratanor.Library.Extensions;
using Dratanor.Library.MVVM;

namespace Dratanor.Oak.UI.ViewModels.PropertyEdits
{
    public sealed class ThicknessPropertyEditVM : ViewModelBase, IPropertyEditVM<double>
    {
        public class ThicknessOption
        {
            public ThicknessOption(string caption, double value)
            {
                Caption = caption;
                Value = value;
                // ShowLine is false only for a value close to zero, which in the shown list is the
                // "No line" entry.
                ShowLine = !value.IsCloseTo(0);
            }

            public string Caption { get; }
            public bool ShowLine { get; }
            public double Value { get; }

            /// <summary>
            /// Two options are equal when their values are exactly equal, with no tolerance; the
            /// caption is ignored.
            /// </summary>
            public override bool Equals(object obj)
            {
                return obj is ThicknessOption option && Value.Equals(option.Value);
            }
        }

        #region Private fields

        private ThicknessOption _selectedOption;

        #endregion

        #region Constructors

        public ThicknessPropertyEditVM(double value)
        {
            Options = new System.Collections.Generic.List<ThicknessOption>
            {
                new ThicknessOption("No line", 0.0),
                new ThicknessOption($"{(char)188} pt", 0.25),
                new ThicknessOption($"{(char)189} pt", 0.5),
                new ThicknessOption($"{(char)190} pt", 0.75),
                new ThicknessOption("1 pt", 1),
                new ThicknessOption($"1{(char)189} pt", 1.5),
                new ThicknessOption($"2{(char)188} pt", 2.25),
                new ThicknessOption("3 pt", 3.0),
                new ThicknessOption($"4{(char)188} pt", 4.25),
                new ThicknessOption("6 pt", 6)
            };
            // Options must be filled first because SetSelectedOption searches them.
            SetSelectedOption(value);

        }

        #endregion

        #region Public properties

        public System.Collections.Generic.List<ThicknessOption> Options { get; }

        public ThicknessOption SelectedOption
        {
            get => _selectedOption;
            set
            {
                // The command runs only when SetAndNotifyPropertyChanged returns true; a null
                // selection passes null to it.
                if (SetAndNotifyPropertyChanged(ref _selectedOption, value, "SelectedOption"))
                {
                    SetValueCommand?.Execute(_selectedOption?.Value);
                }
            }
        }

        #endregion

        #region Commands

        public ICommand SetValueCommand { get; set; }

        #endregion

        private void SetSelectedOption(double value)
        {
            // The first option within IsCloseTo of value wins; for example, 1.5 selects the option
            // with Value 1.5.
            ThicknessOption option = Options.Select(x => x).Where(x => x.Value.IsCloseTo(value)).FirstOrDefault();
            _selectedOption = option;
        }

        public void UpdateValue(double value)
        {
            SetSelectedOption(value);
            // The field was set directly, so the change notification is raised here by hand.
            OnPropertyChanged("SelectedOption");
        }
    }
}
