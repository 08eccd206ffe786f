/*
 * Holds one gauge definition for editing and passes changes on through SetValueCommand. Derived
 * classes build commands with ChangeCommand, whose function makes a new definition from the
 * current one and the command argument. A result replaces the stored definition and is sent on
 * only when it differs in data. Values from outside come in through UpdateValue(IGaugeDefinition),
 * which stores them and calls the abstract typed overload without running the command.
 */
using Dratanor.Library.Commands;
using Dratanor.Library.MVVM;
using Dratanor.Oak.Core.Chart;
using System;
using System.Windows.Input;

namespace Dratanor.Oak.UI.ViewModels.PropertyEdits
{
    public abstract class GaugeDefinitionBaseVM<TGaugeDefinition> : ViewModelBase,
        IPropertyEditVM<IGaugeDefinition>
        where TGaugeDefinition : class, IGaugeDefinition
    {
        private TGaugeDefinition _gaugeDefinition;

        public abstract void UpdateValue(TGaugeDefinition value);

        public GaugeDefinitionBaseVM(TGaugeDefinition gaugeDefinition)
        {
            _gaugeDefinition = gaugeDefinition ?? throw new ArgumentNullException(nameof(gaugeDefinition));
        }

        public TGaugeDefinition GaugeDefinition => _gaugeDefinition;

        public ICommand SetValueCommand { get; set; }

        protected ICommand ChangeCommand<TValue>(Func<TGaugeDefinition, TValue, TGaugeDefinition> gaugeDefinitionChange)
        {
            return new RelayCommand<TValue>(value => this.ChangeGaugeDefintion(p => gaugeDefinitionChange.Invoke(p, value)));
        }

        protected void ChangeGaugeDefintion(Func<TGaugeDefinition, TGaugeDefinition> gaugeDefinitionChange)
        {
            var newGaugeDef = gaugeDefinitionChange(this._gaugeDefinition);
            // Comparing with IsDataEqual stops a change that yields the same data from running
            // SetValueCommand.
            if (!(newGaugeDef.IsDataEqual(this._gaugeDefinition)))
            {
                this._gaugeDefinition = newGaugeDef;
                this.SetValueCommand?.Execute(this._gaugeDefinition);
            }
        }

        public void UpdateValue(IGaugeDefinition value)
        {
            // The cast throws InvalidCastException if value is not a TGaugeDefinition.
            _gaugeDefinition = (TGaugeDefinition)value;
            UpdateValue(_gaugeDefinition);
        }
    }
}
