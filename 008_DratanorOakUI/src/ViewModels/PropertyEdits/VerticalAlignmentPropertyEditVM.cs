/*
 * Wraps a generic option picker with the three vertical alignments and forwards its selection,
 * options and updates.
 */
using System.Collections.Generic;
using System.Windows.Input;
using Dratanor.Elements.Primitives;
using Dratanor.Library.Commands;
using Dratanor.Library.MVVM;

namespace Dratanor.Oak.UI.ViewModels.PropertyEdits
{
    /// <summary>
    /// Picks the vertical alignment of an element: top, middle or bottom.
    /// </summary>
    public sealed class VerticalAlignmentPropertyEditVM : ViewModelBase, IPropertyEditVM<VerticalAlignment>
    {
        private readonly SelectPropertyEditVM<VerticalAlignment> _decoratedVM;

        public VerticalAlignmentPropertyEditVM(VerticalAlignment value)
        {
            // The Center value is shown as "Middle". A starting value that matches no option
            // leaves the selection empty.
            _decoratedVM = new SelectPropertyEditVM<VerticalAlignment>(value, new[]
            {
                OptionVM.Create(VerticalAlignment.Top, "Top"),
                OptionVM.Create(VerticalAlignment.Center, "Middle"),
                OptionVM.Create(VerticalAlignment.Bottom, "Bottom"),
            })
            {
                // This class's SetValueCommand is read when the lambda runs, so it may be set
                // after construction and still receive each choice made in the picker.
                SetValueCommand = new RelayCommand<VerticalAlignment>(x => SetValueCommand?.Execute(x))
            };
        }

        public IReadOnlyList<OptionVM<VerticalAlignment>> Options => _decoratedVM.Options;

        public OptionVM<VerticalAlignment> SelectedOption
        {
            get => _decoratedVM.SelectedOption;
            // Setting the selection sends the new value upward through the inner picker.
            set => _decoratedVM.SelectedOption = value;
        }

        public ICommand SetValueCommand { get; set; }

        public void UpdateValue(VerticalAlignment value)
        {
            _decoratedVM.UpdateValue(value);
        }
    }
}
