using System;
using System.Windows.Input;
using Dratanor.Library.Commands;
using Dratanor.Library.MVVM;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Processes.Observers;

namespace Dratanor.Oak.UI.ViewModels.Modifiers
{
    /// <summary>
    /// Edits an immutable modifier by producing a replacement, which SetValueCommand receives; the
    /// owner decides how the change is committed.
    /// </summary>
    public abstract class ModifierImmutableBaseVM<TModifier> : ViewModelBase, IPropertyEditVM<IModifierResult, IModifier>
        where TModifier : class, IModifier
    {
        private TModifier _modifier;

        protected ModifierImmutableBaseVM(TModifier modifier)
        {
            _modifier = modifier ?? throw new ArgumentNullException(nameof(modifier));
        }

        public TModifier Modifier => _modifier;

        public ICommand SetValueCommand { get; set; }

        /// <summary>
        /// Builds a command whose parameter is the new value of one setting of the modifier.
        /// </summary>
        protected ICommand ChangeCommand<TValue>(Func<TModifier, TValue, TModifier> modifierChange)
        {
            return new RelayCommand<TValue>(value => ChangeModifier(m => modifierChange(m, value)));
        }

        /// <summary>
        /// The local copy is replaced before the command runs, so a result fed back through
        /// UpdateValue during Execute overwrites it with the processed version.
        /// </summary>
        protected void ChangeModifier(Func<TModifier, TModifier> modifierChange)
        {
            _modifier = modifierChange(_modifier);
            SetValueCommand?.Execute(_modifier);
        }

        protected abstract void UpdateFromModifier(TModifier modifier, IModifierResult modifierResult);

        /// <summary>
        /// The cast throws if the result holds a modifier of another type than this editor handles.
        /// </summary>
        public void UpdateValue(IModifierResult value)
        {
            _modifier = (TModifier)value.Modifier;
            UpdateFromModifier(_modifier, value);
        }
    }
}
