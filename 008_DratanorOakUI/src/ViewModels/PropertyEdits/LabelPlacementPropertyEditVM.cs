/*
 * Edits a label placement chosen from a fixed list, wrapping each placement in an ItemContainer
 * whose display name is the placement's Description. A selection made through SelectedOption flows
 * out through SetValueCommand, while UpdateValue pushes a value in without raising that command. A
 * value that matches no listed option by IsDataEqual is shown as a container named "Custom". When
 * the selection is a LabelPlacementInside, a nested editor is exposed through TemplateVM.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using Dratanor.Data.Infrastructure;
using Dratanor.Foundation;
using Dratanor.Library.Commands;
using Dratanor.Library.MVVM;
using Dratanor.Oak.Core.Plotting;
using Dratanor.Oak.UI.ViewModels.LabelPlacement;

namespace Dratanor.Oak.UI.ViewModels.PropertyEdits
{
    public sealed class LabelPlacementPropertyEditVM : ViewModelBase, IPropertyEditVM<ILabelPlacement>
    {
        private ItemContainer _selectedOption;

        public LabelPlacementPropertyEditVM(ILabelPlacement selectedOption, ILabelPlacement[] options)
            : this("Label placement", selectedOption, options)
        {
        }

        public LabelPlacementPropertyEditVM(string label, ILabelPlacement selectedOption, ILabelPlacement[] options)
        {
            Label = label ?? throw new ArgumentNullException(nameof(label));
            Options = options.Select(x => new ItemContainer(x, x.Description));
            // SingleOrDefault throws if two options compare data-equal to the initial value; no
            // match yields a "Custom" container that holds the given value.
            _selectedOption = Options.SingleOrDefault(x => x.Value.IsDataEqual(selectedOption)) ?? new ItemContainer(selectedOption, "Custom");
            UpdateVM();
        }

        public string Label { get; }

        public IEnumerable<ItemContainer> Options { get; }

        public ItemContainer SelectedOption
        {
            get => _selectedOption;
            set
            {
                // The command runs only when the value actually changed. TemplateVM is rebuilt
                // only by the constructor and UpdateValue, not by this setter.
                if (SetAndNotifyPropertyChanged(ref _selectedOption, value))
                {
                    SetValueCommand?.Execute(_selectedOption.Value);
                }
            }
        }

        public ICommand SetValueCommand { get; set; }

        public IViewable TemplateVM { get; private set; }

        private void UpdateVM()
        {
            switch (SelectedOption.Value)
            {
                case LabelPlacementInside inside:
                    // The nested editor's command forwards to this instance's SetValueCommand,
                    // which is read at execution time, so a command assigned after construction is
                    // still used.
                    TemplateVM = new LabelPlacementInsideVM(inside)
                    {
                        SetValueCommand = new RelayCommand<ILabelPlacement>(v => SetValueCommand?.Execute(v))
                    };
                    break;
                default:
                    TemplateVM = null;
                    break;
            }
            OnPropertyChanged(nameof(TemplateVM));
        }

        public void UpdateValue(ILabelPlacement value)
        {
            var vm = Options.SingleOrDefault(x => x.Value.IsDataEqual(value)) ?? new ItemContainer(value, "Custom");
            // Setting the field directly skips the SelectedOption setter and its SetValueCommand,
            // so an incoming value is not sent back out.
            SetAndNotifyPropertyChanged(ref _selectedOption, vm);
            UpdateVM();
        }

        public class ItemContainer
        {
            #region Constructors

            public ItemContainer(ILabelPlacement value, string name)
            {
                Value = value;
                Name = name;
            }

            #endregion Constructors

            #region Properties

            public string Name { get; }

            public ILabelPlacement Value { get; }

            #endregion Properties

            #region Methods

            /// <summary>
            /// Two containers are equal when their placements are data-equal, whatever their Name.
            /// </summary>
            public override bool Equals(object obj)
            {
                if (!(obj is ItemContainer item))
                {
                    return false;
                }
                return Value.IsDataEqual(item.Value);
            }

            public override int GetHashCode()
            {
                return HashCode.Combine(Name, Value);
            }

            #endregion Methods
        }
    }
}
