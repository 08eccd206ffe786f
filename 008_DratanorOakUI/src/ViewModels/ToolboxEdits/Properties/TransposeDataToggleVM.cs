using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Commands;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.Resources;
using Dratanor.Oak.Core.Tables;
using Dratanor.Oak.UI.Services;
using Dratanor.Oak.UI.ViewModels.ToolboxEdits.Sources;

namespace Dratanor.Oak.UI.ViewModels.ToolboxEdits.Properties
{
    /// <summary>
    /// Toggle whose enabled state means the chart's series run horizontally; disabling sets them
    /// vertical.
    /// </summary>
    public sealed class TransposeDataToggleVM
        : FloaterToggleVM<ChartObjectResult>
        , IInjectableViewModel
    {
        #region Fields

        private readonly IStatefulCommandHandlerContainer _commands;

        /// <summary>
        /// Null until Set is called; both actions do nothing until then.
        /// </summary>
        private PageObjectKey? _pageObjectKey;

        #endregion

        #region Constructors

        public TransposeDataToggleVM(
            IResultInspector resultInspector,
            IStatefulCommandHandlerContainer commands)
            : base(resultInspector)
        {
            _commands = commands;
        }

        #endregion

        #region Action

        /// <summary>
        /// Disabling sets the series direction to Column (a series a column) for the chart last passed to Set.
        /// </summary>
        protected override void ExecuteDisabled()
        {
            if (_pageObjectKey == null)
            {
                return;
            }

            _commands
                .Bake(
                    new SetChartObjectSeriesDirectionCommand(
                        DimensionDirection.Column,
                        _pageObjectKey.Value))
                .Execute();
        }

        /// <summary>
        /// Enabling sets the series direction to Row (a series a row, transposed), matching UpdateState's true value.
        /// </summary>
        protected override void ExecuteEnabled()
        {
            if (_pageObjectKey == null)
            {
                return;
            }

            _commands
                .Bake(
                    new SetChartObjectSeriesDirectionCommand(
                        DimensionDirection.Row,
                        _pageObjectKey.Value))
                .Execute();
        }

        #endregion

        #region IToolboxEditSource

        public void Set(PageObjectKey pageObjectKey)
        {
            // The key is stored before the base call, so any action triggered during base.Set
            // already sees it.
            _pageObjectKey = pageObjectKey;
            base.Set(pageObjectKey);
        }

        #endregion

        #region State

        protected override bool? UpdateState(ChartObjectResult chartObjectResult)
        {
            // Any direction other than Row reads as unchecked; the toggle is never shown in
            // a null state from here.
            return chartObjectResult.ChartObject.Structure.SeriesDirection == DimensionDirection.Row;
        }

        #endregion
    }
}
