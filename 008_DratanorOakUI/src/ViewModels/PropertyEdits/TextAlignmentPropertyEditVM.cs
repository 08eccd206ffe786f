/*
 * Offers the three horizontal alignments under paragraph wording and delegates selection, options
 * and updates to a generic option picker.
 */
using System.Collections.Generic;
using System.Windows.Input;
using Dratanor.Elements.Primitives;
using Dratanor.Library.Commands;
using Dratanor.Library.MVVM;

namespace Dratanor.Oak.UI.ViewModels.PropertyEdits
{
    /// <summary>
    /// Picks the alignment of a paragraph's text: left, centered or right.
    /// </summary>
    public sealed class TextAlignmentPropertyEditVM : ViewModelBase, IPropertyEditVM<HorizontalAlignment>
    {
        private readonly SelectPropertyEditVM<HorizontalAlignment> _decoratedVM;

        public TextAlignmentPropertyEditVM(HorizontalAlignment value)
        {
            // These are the same values as in the element alignment picker; only the center label
            // differs. A starting value that matches no option leaves the selection empty.
            _decoratedVM = new SelectPropertyEditVM<HorizontalAlignment>(value, new[]
            {
                OptionVM.Create(HorizontalAlignment.Left, "Left"),
                OptionVM.Create(HorizontalAlignment.Center, "Centered"),
                OptionVM.Create(HorizontalAlignment.Right, "Right"),
            })
            {
                // The lambda reads this class's SetValueCommand when it runs, so an owner may
                // assign it after construction and still receive the picker's choices.
                SetValueCommand = new RelayCommand<HorizontalAlignment>(x => SetValueCommand?.Execute(x))
            };
        }

        public IReadOnlyList<OptionVM<HorizontalAlignment>> Options => _decoratedVM.Options;

        public OptionVM<HorizontalAlignment> SelectedOption
        {
            get => _decoratedVM.SelectedOption;
            // Selecting here sends the value upward through the inner picker.
            set => _decoratedVM.SelectedOption = value;
        }

        public ICommand SetValueCommand { get; set; }

        public void UpdateValue(HorizontalAlignment value)
        {
            _decoratedVM.UpdateValue(value);
        }
    }
}
