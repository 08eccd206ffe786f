using System;
using System.Windows.Input;
using Dratanor.Library.Commands;
using Dratanor.Library.MVVM;
using Dratanor.Oak.Core.Chart;
using Dratanor.Oak.Core.Processes;

namespace Dratanor.Oak.UI.ViewModels.PageObjects
{
    /// <summary>
    /// Edits an immutable plot definition by producing a replacement, which SetValueCommand
    /// receives; the owner decides how the change is committed.
    /// </summary>
    public abstract class PlotDefinitionBaseVM<TPlotDefinition> : ViewModelBase, IPropertyEditVM<PlotDefinitionObserverResult, IPlotDefinition>
        where TPlotDefinition : class, IPlotDefinition
    {
        private TPlotDefinition _plotDefinition;

        protected PlotDefinitionBaseVM(TPlotDefinition plotDefinition, bool isChartObject)
        {
            _plotDefinition = plotDefinition ?? throw new ArgumentNullException(nameof(plotDefinition));
            IsChartObject = isChartObject;
        }

        /// <summary>
        /// True when the plot belongs to a chart object rather than a table, which decides the
        /// settings the editor offers.
        /// </summary>
        public bool IsChartObject { get; }

        public TPlotDefinition PlotDefinition => _plotDefinition;

        public ICommand SetValueCommand { get; set; }

        protected ICommand ChangeCommand<TValue>(Func<TPlotDefinition, TValue, TPlotDefinition> plotDefinitionChange)
        {
            return new RelayCommand<TValue>(value => ChangePlotDefinition(p => plotDefinitionChange(p, value)));
        }

        protected void ChangePlotDefinition(Func<TPlotDefinition, TPlotDefinition> plotDefinitionChange)
        {
            _plotDefinition = plotDefinitionChange(_plotDefinition);
            SetValueCommand?.Execute(_plotDefinition);
        }

        public abstract void UpdateValue(TPlotDefinition value, PlotDefinitionObserverResult result);

        /// <summary>
        /// The cast throws if the result holds a plot definition of another type than this editor
        /// handles.
        /// </summary>
        public void UpdateValue(PlotDefinitionObserverResult value)
        {
            _plotDefinition = (TPlotDefinition)value.PlotDefinition;
            UpdateValue(_plotDefinition, value);
        }
    }
}
