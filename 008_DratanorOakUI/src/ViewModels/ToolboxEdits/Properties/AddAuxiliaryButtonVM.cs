/*
 * Lists the auxiliaries that can be added to a chart as toolbox options. The list is asked once,
 * at construction, from the same menu item that the chart's context menu uses. Each auxiliary
 * becomes an option holding a display name and an adapter around a baked command, which adds a
 * template of that auxiliary to the chart's plot definition. The view model owns these adapters
 * and disposes them together.
 */
using System;
using System.Collections.Immutable;
using System.Linq;
using System.Windows.Input;
using Dratanor.Library.MVVM;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Behavior.HistoryCommands;
using Dratanor.Oak.Core.Cloning;
using Dratanor.Oak.Core.Commands;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.Services;
using Dratanor.Oak.UI.Adapters;
using Dratanor.Oak.UI.ContextMenus.Items;
using Dratanor.Oak.UI.ViewModels.ToolboxEdits.Properties.Auxiliaries;

namespace Dratanor.Oak.UI.ViewModels.ToolboxEdits.Properties
{
    /// <summary>
    /// The toolbox button that adds an auxiliary to a chart: it offers the auxiliaries the chart's context menu offers
    /// for its plot, each sent through the add auxiliary command.
    /// </summary>
    public sealed class AddAuxiliaryButtonVM : ViewModelBase, IDisposable
    {
        /// <summary>
        /// Each option owns its adapter; the command and the availability flag both go through it.
        /// </summary>
        private sealed class AddAuxiliaryOption(string name, StatefulCommandAdapter command) : IAddAuxiliaryOption
        {
            public StatefulCommandAdapter Adapter { get; } = command;
            public ICommand AddAuxiliaryCommand => Adapter;
            /// <summary>
            /// Availability is not stored; CanExecute is asked again every time this is read.
            /// </summary>
            public bool IsAvailable => Adapter.CanExecute(null);
            public string Name { get; } = name;
        }

        public AddAuxiliaryButtonVM(ChartObject chartObject, IProjectPipeline projectPipeline, IStatefulCommandHandlerContainer commands)
        {
            // The plot definition key is captured now, so each baked command targets the plot the
            // chart had at construction.
            Options = new AddAuxiliaryMenuItem(chartObject, projectPipeline, commands).GetAuxiliaries()
                .Select(auxiliary => (IAddAuxiliaryOption)new AddAuxiliaryOption(
                    AuxiliariesNameResolverService.ResolveName(auxiliary),
                    new StatefulCommandAdapter(commands.Bake(new AddAuxiliaryCommand(chartObject.Structure.PlotDefinition.Key, Template.From(auxiliary))))))
                .ToImmutableArray();
        }

        public ImmutableArray<IAddAuxiliaryOption> Options { get; }

        public void Dispose()
        {
            // Every option built above is of this private type, so the filter reaches each
            // adapter.
            foreach (var option in Options.OfType<AddAuxiliaryOption>())
                option.Adapter.Dispose();
        }
    }
}
