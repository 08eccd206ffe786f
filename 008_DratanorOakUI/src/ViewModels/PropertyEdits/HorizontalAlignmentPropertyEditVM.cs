/*
 * Wraps a generic option picker with the three fixed alignments and passes its selection, options
 * and updates through unchanged.
 */
using System.Collections.Generic;
using System.Windows.Input;
using Dratanor.Elements.Primitives;
using Dratanor.Library.Commands;
using Dratanor.Library.MVVM;

namespace Dratanor.Oak.UI.ViewModels.PropertyEdits
{
    /// <summary>
    /// Picks the horizontal alignment of an element: left, center or right.
    /// </summary>
    public sealed class HorizontalAlignmentPropertyEditVM : ViewModelBase, IPropertyEditVM<HorizontalAlignment>
    {
        private readonly SelectPropertyEditVM<HorizontalAlignment> _decoratedVM;

        public HorizontalAlignmentPropertyEditVM(HorizontalAlignment value)
        {
            // A starting value that matches no option starts with no selection.
            _decoratedVM = new SelectPropertyEditVM<HorizontalAlignment>(value, new[]
            {
                OptionVM.Create(HorizontalAlignment.Left, "Left"),
                OptionVM.Create(HorizontalAlignment.Center, "Center"),
                OptionVM.Create(HorizontalAlignment.Right, "Right"),
            })
            {
                // The lambda reads this class's SetValueCommand when it runs. The owner can
                // therefore assign that command after construction, and the inner picker's choices
                // still reach it.
                SetValueCommand = new RelayCommand<HorizontalAlignment>(x => SetValueCommand?.Execute(x))
            };
        }

        public IReadOnlyList<OptionVM<HorizontalAlignment>> Options => _decoratedVM.Options;

        public OptionVM<HorizontalAlignment> SelectedOption
        {
            get => _decoratedVM.SelectedOption;
            // Setting the selection here sends the new value upward through the inner picker.
            set => _decoratedVM.SelectedOption = value;
        }

        public ICommand SetValueCommand { get; set; }

        public void UpdateValue(HorizontalAlignment value)
        {
            _decoratedVM.UpdateValue(value);
        }
    }
}
