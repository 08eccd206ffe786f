using System;
using System.Collections.Generic;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.UI.ContextMenus.Items;

namespace Dratanor.Oak.UI.ContextMenus
{
    /// <summary>
    /// A chart's context menu: its auxiliaries (when the chart is in the current result), then
    /// duplicate and delete.
    /// </summary>
    public sealed class ChartObjectContextMenuItemsFactory : IChartObjectContextMenuItemsFactory
    {
        private readonly IProjectPipeline _projectPipeline;
        private readonly IResultInspector _resultInspector;

        public ChartObjectContextMenuItemsFactory(IResultInspector resultInspector, IProjectPipeline projectPipeline)
        {
            _resultInspector = resultInspector ?? throw new ArgumentNullException(nameof(resultInspector));
            _projectPipeline = projectPipeline ?? throw new ArgumentNullException(nameof(projectPipeline));
        }

        public IEnumerable<IContextMenuItem> GetChartObjectContextMenuItems(PageObjectKey pageObjectKey, IStatefulCommandHandlerContainer commands)
        {
            var chartObject = _resultInspector.FindPageObjectResult<ChartObjectResult>(pageObjectKey)?.ChartObject;
            if (chartObject != null)
            {
                yield return new AddAuxiliaryMenuItem(chartObject, _projectPipeline, commands);
            }

            yield return new DuplicatePageObjectMenuItem(commands, pageObjectKey);
            yield return new DeletePageObjectMenuItem(commands, pageObjectKey);
        }
    }
}
