using System;
using System.Windows.Input;
using Dratanor.Library.MVVM;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Behavior.HistoryCommands;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.UI.Adapters;

namespace Dratanor.Oak.UI.ViewModels.ExtraServices
{
    /// <summary>
    /// The section of a plot editor that adds a legend for the plot to the page.
    /// </summary>
    public sealed class GenerateChartLegendVM : ViewModelBase
    {
        public GenerateChartLegendVM(PlotDefinitionKey plotDefinitionKey, IStatefulCommandHandlerContainer commands)
        {
            if (commands == null) throw new ArgumentNullException(nameof(commands));
            GenerateLegendCommand = new StatefulCommandAdapter(commands.Bake(new GenerateChartLegendHistoryCommand(plotDefinitionKey)));
        }

        public ICommand GenerateLegendCommand { get; }
    }
}
