/*
 * Holds everything needed to start choosing a data dimension key: the candidate definitions, the
 * callback, the element to anchor to and a placement mode. The handler turns each candidate into a
 * quick-find item carrying its name, icon, category and key plus the shared callback. It then asks
 * the UI handler to show a floating, auto-closing quick-find view anchored at the element. The
 * item sequence is lazy and is only built when the view content is created.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls.Primitives;
using Dratanor.Data.Infrastructure;
using Dratanor.Oak.Core;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Positioning;
using Dratanor.Oak.Core.Processes.Selection;
using Dratanor.Oak.UI.DTO;
using Dratanor.Oak.UI.Services;
using Dratanor.Oak.UI.ViewModels;
using System.Collections.Immutable;

namespace Dratanor.Oak.UI.Commands
{
    public sealed class StartSelectDataDimensionKeyCommand
    {
        /// <summary>
        /// Only the callback and the anchor element are null-checked; the candidate list and
        /// placement mode are stored as given.
        /// </summary>
        public StartSelectDataDimensionKeyCommand(Action<DataDimensionKey> onExecute,
            ImmutableList<DataDimensionDefinition> dataCandidates,
            UIElement element,
            PlacementMode placeMentMode)
        {
            OnExecute = onExecute ?? throw new ArgumentNullException(nameof(onExecute));
            DataCandidates = dataCandidates;
            Element = element ?? throw new ArgumentNullException(nameof(element));
            PlaceMentMode = placeMentMode;
        }

        public ImmutableList<DataDimensionDefinition> DataCandidates { get; }
        public UIElement Element { get; }
        public Action<DataDimensionKey> OnExecute { get; }
        public PlacementMode PlaceMentMode { get; }
    }

    public sealed class StartSelectDataDimensionKeyCommandHandler : ICommandHandler<StartSelectDataDimensionKeyCommand, ICommandContext>
    {
        private readonly ISelectionPipeline _selectionPipeline;
        private readonly IUIHandler _uiHandler;

        public StartSelectDataDimensionKeyCommandHandler(ISelectionPipeline selectionPipeline, IUIHandler uIHandler)
        {
            _selectionPipeline = selectionPipeline ?? throw new ArgumentNullException(nameof(selectionPipeline));
            _uiHandler = uIHandler ?? throw new ArgumentNullException(nameof(uIHandler));
        }

        public void Execute(StartSelectDataDimensionKeyCommand command, ICommandContext commandContext)
        {
            if (command is null)
                throw new ArgumentNullException(nameof(command));

            // Select is deferred, so the icon and category lookups run when the content factory
            // enumerates it, not when Execute runs. Every item is built with the same OnExecute
            // callback.
            var items = command.DataCandidates.Select(x => new ActionQuickFindItem<DataDimensionKey>(
                x.Name,
                DataDimensionMetaDataManager.GetIcon(x),
                DataDimensionMetaDataManager.GetCategory(x),
                x.Key,
                command.OnExecute)
            );

            _uiHandler.Execute(new UIFloatingAutoCloseOperation(
                new UIOperationContentCreator(() => {
                    // ToArray materializes the items each time the factory runs, so each created
                    // view gets its own array built from the current lookups.
                    var arr = items.ToArray();
                    return new QuickFindVM(arr, _selectionPipeline, false);
                }, "CategoryDimensionSelector"),
                command.Element,
                command.PlaceMentMode)
            );
        }
    }
}
