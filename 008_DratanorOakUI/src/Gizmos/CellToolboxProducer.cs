using System;
using System.Windows;
using Dratanor.Foundation;
using Dratanor.Oak.Core.Positioning;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.Processes.Selection;
using Dratanor.Oak.UI.Services;
using Dratanor.Oak.UI.ViewModels.ToolboxEdits;
using Point = System.Windows.Point;

namespace Dratanor.Oak.UI.Gizmos
{
    /// <summary>
    /// The cell toolbox of a window: while the selection is cells of one table, a toolbox over them
    /// (the first commit's <see cref="CellToolboxVM"/>, which follows the selection itself) placed at
    /// the mouse; otherwise none.
    /// </summary>
    public sealed class CellToolboxProducer : ICellToolboxProducer
    {
        private readonly ISelectionPipeline _selectionPipeline;

        public CellToolboxProducer(ISelectionPipeline selectionPipeline)
        {
            _selectionPipeline = selectionPipeline ?? throw new ArgumentNullException(nameof(selectionPipeline));
        }

        public Maybe<UIFloatingToolboxOperation> CreateToolbox(UIElement placementTarget, Point mousePosition, IViewModelFactory viewModelFactory)
        {
            var lastResult = _selectionPipeline.LastResult;
            var pageObjectSelection = lastResult.PageObjectSelections.MaybeExclusive();
            if (!pageObjectSelection.HasValue
                || lastResult.FindPageObjectResult<TableObjectSelectionResult>(pageObjectSelection.Value.PageObjectKey)?.SelectionTable == null)
            {
                return Maybe<UIFloatingToolboxOperation>.Empty;
            }

            return new Maybe<UIFloatingToolboxOperation>(UIFloatingToolboxOperation.Create(
                new UIOperationContentCreator(() => viewModelFactory.Create<CellToolboxVM>(), "CellToolbox-" + pageObjectSelection.Value.PageObjectKey),
                FloatingToolboxDefaultPlacement.Create(placementTarget, mousePosition)));
        }
    }
}
