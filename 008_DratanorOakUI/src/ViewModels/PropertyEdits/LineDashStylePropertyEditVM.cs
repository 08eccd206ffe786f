using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using Dratanor.Elements.Primitives;
using Dratanor.Library.MVVM;
using Dratanor.Oak.Core;

namespace Dratanor.Oak.UI.ViewModels.PropertyEdits
{
    /// <summary>
    /// Picks a line's dash style from the default line presets; a pick sends its line through
    /// <see cref="SetValueCommand"/>, a value from outside only selects the matching option.
    /// </summary>
    public sealed class LineDashStylePropertyEditVM : ViewModelBase
    {
        private DashStyleOption _selectedOption;

        public LineDashStylePropertyEditVM()
        {
            Options = LinePreset.Defaults.Select(x => new DashStyleOption(x.Name, x.Line)).ToList();
        }

        public List<DashStyleOption> Options { get; }

        /// <summary>
        /// A null pick sends nothing.
        /// </summary>
        public DashStyleOption SelectedOption
        {
            get => _selectedOption;
            set
            {
                if (SetAndNotifyPropertyChanged(ref _selectedOption, value) && value != null)
                {
                    SetValueCommand?.Execute(value.Line);
                }
            }
        }

        public ICommand SetValueCommand { get; set; }

        /// <summary>
        /// A line no option has leaves nothing selected.
        /// </summary>
        public void UpdateValue(Line line)
        {
            _selectedOption = Options.FirstOrDefault(x => Equals(x.Line, line));
            OnPropertyChanged(nameof(SelectedOption));
        }

        public sealed record DashStyleOption(string Name, Line Line);
    }
}
