/*
 * Keeps the calculated value it was given and rebuilds a flat list of its conditions each time
 * UpdateValue runs. Selecting a condition asks the condition factory for an editor of that
 * condition under the modifier key; clearing the selection drops the editor. Removing a condition
 * changes neither the held value nor the list directly. Instead it passes a new calculated value
 * to the setter, and the list changes only when the owner calls UpdateValue with the result.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using Dratanor.Library.Commands;
using Dratanor.Library.MVVM;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Modification.Calculation;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.Processes.Selection;

namespace Dratanor.Oak.UI.ViewModels.Modifiers
{
    /// <summary>
    /// Edits a calculated value of a conditional modifier: lists its conditions, edits the selected
    /// condition's value through the editor the condition factory builds, and removes a condition by
    /// sending the calculated value without it through the owner's setter. UpdateValue shows a value
    /// changed elsewhere and keeps the selection on the condition of the same key.
    /// </summary>
    public sealed class CalculatedValuePropertyEditVM<TValue> : ViewModelBase
    {
        private readonly CalculatedValueConditionFactory _conditionFactory;
        /// <summary>
        /// Filled only by UpdateValue, so the list is empty from construction until the first call.
        /// </summary>
        private readonly ObservableCollection<CalculatedValueCondition<TValue>> _conditions = new();
        private readonly ModifierKey _modifierKey;
        private readonly Action<CalculatedValue<TValue>> _setValue;
        private CalculatedValueCondition<TValue> _selectedCondition;
        private IViewModel _selectedConditionEditor;
        private CalculatedValue<TValue> _value;

        public CalculatedValuePropertyEditVM(CalculatedValue<TValue> value, Action<CalculatedValue<TValue>> setValue,
            ModifierKey modifierKey, CalculatedValueConditionFactory conditionFactory, IProjectPipeline projectPipeline,
            IStatefulCommandHandlerContainer commands, ISelectionPipeline selectionPipeline, IResultInspector resultInspector)
        {
            _value = value ?? throw new ArgumentNullException(nameof(value));
            _setValue = setValue ?? throw new ArgumentNullException(nameof(setValue));
            _modifierKey = modifierKey;
            _conditionFactory = conditionFactory ?? throw new ArgumentNullException(nameof(conditionFactory));
            Conditions = new ReadOnlyObservableCollection<CalculatedValueCondition<TValue>>(_conditions);
            RemoveConditionCommand = new RelayCommand<CalculatedValueCondition<TValue>>(RemoveCondition);
        }

        public ReadOnlyObservableCollection<CalculatedValueCondition<TValue>> Conditions { get; }

        public ICommand RemoveConditionCommand { get; }

        public CalculatedValueCondition<TValue> SelectedCondition
        {
            get => _selectedCondition;
            set
            {
                SetAndNotifyPropertyChanged(ref _selectedCondition, value);
                // A new editor is created on every assignment, even when the same condition is
                // assigned again, and a null selection clears the editor.
                SelectedConditionEditor = value == null ? null : _conditionFactory.CreateValueEditor(value, _modifierKey);
            }
        }

        public IViewModel SelectedConditionEditor
        {
            get => _selectedConditionEditor;
            private set => SetAndNotifyPropertyChanged(ref _selectedConditionEditor, value);
        }

        private void RemoveCondition(CalculatedValueCondition<TValue> condition)
        {
            // Conditions are matched by key, so every condition that shares the removed one's key
            // is dropped. For example, with conditions A, B and C, removing B sends a value
            // holding only A and C.
            _setValue(_value.WithConditions(_value.Conditions.RemoveAll(c => c.Key.Equals(condition.Key))));
        }

        public void UpdateValue(CalculatedValue<TValue> value)
        {
            _value = value;
            _conditions.Clear();
            foreach (CalculatedValueCondition<TValue> condition in value.Conditions)
            {
                _conditions.Add(condition);
            }
            // The old selection is looked up again by key in the rebuilt list. If no condition
            // there has that key, both the selection and its editor become null.
            SelectedCondition = _selectedCondition == null
                ? null
                : _conditions.FirstOrDefault(c => c.Key.Equals(_selectedCondition.Key));
        }
    }
}
