/*
 * Lets the user choose a modifier auxiliary from a fixed list, where an option is identified by
 * the runtime type of its value rather than by instance. A value whose type matches no option is
 * shown as an extra "Custom" entry. User choices go out through SetValueCommand, while UpdateValue
 * only moves the selection.
 */
namespace Dratanor.Oak.UI.ViewModels.PropertyEdits
{
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows.Input;

    using Dratanor.Foundation;
    using Dratanor.Library.MVVM;
    using Dratanor.Oak.Core.Modification.Modifiers;

    public sealed class ModifierAuxiliyPropertyEditVM
        : ViewModelBase, IPropertyEditVM<IModifierAuxiliary>
    {
        private ItemContainer _selectedOption;

        public ModifierAuxiliyPropertyEditVM(
            IModifierAuxiliary selectedOption,
            IModifierAuxiliary[] options)
        {
            // Options is a lazy query, so each enumeration builds fresh ItemContainer objects from
            // the array.
            this.Options = options.Select(
                x =>
                {
                    return new ItemContainer(x, x.Description);
                });
            // Matching is by type: with options of types A and B and a new B instance passed in,
            // the B option is chosen and keeps the option's own instance, not the one passed in.
            // Two options of the same type make SingleOrDefault throw.
            var so = this.Options.SingleOrDefault(
                x =>
                {
                    return x.Value.GetType() == selectedOption.GetType();
                });
            if (so == null)
            {
                so = new ItemContainer(selectedOption, "Custom");
            }

            this._selectedOption = so;
        }

        public IEnumerable<ItemContainer> Options { get; }

        public ItemContainer SelectedOption
        {
            get => this._selectedOption;
            set
            {
                if (this.SetAndNotifyPropertyChanged(ref this._selectedOption, value))
                {
                    this.SetValueCommand?.Execute(this._selectedOption.Value);
                }
            }
        }

        public ICommand SetValueCommand { get; set; }

        public void UpdateValue(IModifierAuxiliary value)
        {
            var newValue = this.Options.SingleOrDefault(
                x =>
                {
                    return x.Value.GetType() == value.GetType();
                });
            if (newValue == null)
            {
                newValue = new ItemContainer(value, "Custom");
            }

            // Unlike the SelectedOption setter, this never executes SetValueCommand, so an
            // incoming value is not sent back out.
            this.SetAndNotifyPropertyChanged(ref this._selectedOption, newValue);
        }

        public class ItemContainer
        {
            public ItemContainer(IModifierAuxiliary value, string name)
            {
                this.Value = value;
                this.Name = name;
            }

            public string Name { get; }

            public IModifierAuxiliary Value { get; }

            public override bool Equals(object? obj)
            {
                if (obj is not ItemContainer s)
                {
                    return false;
                }

                // Equality ignores Name and the value instances, so a "Custom" container equals a
                // listed option whenever their values share a type.
                return this.Value.GetType() == s.Value.GetType();
            }

            public override int GetHashCode()
            {
                return HashCode.Combine(
                    this.Name,
                    this.Value);
            }
        }
    }
}
