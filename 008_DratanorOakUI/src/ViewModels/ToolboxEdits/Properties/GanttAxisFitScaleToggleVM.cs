/*
 * Drives a toggle that switches a Gantt chart's date range between automatic and a fixed range
 * fitted to the chart's content. UpdateState caches the latest GanttObjectResult and reports true
 * only when both the minimum and the maximum of the date axis are in automatic mode.
 * ExecuteEnabled sends SetGanttDateAxisAutomaticCommand. ExecuteDisabled gathers the start and end
 * of every process and the date of every milestone, rounds their span by the axis granularity
 * levels and the first day of week, and sends the result as a manual range. Both execute methods
 * need Set to have stored a page object key first.
 */
using Dratanor.Foundation;
using Dratanor.Library.MVVM;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Commands;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Enums;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Modification.Styling;
using Dratanor.Oak.Core.Plotting;
using Dratanor.Oak.Core.PlotRendering;
using Dratanor.Oak.Core.PlotRendering.Components;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.Rendering;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using Dratanor.Oak.Core.SyntaxStructure.Properties;
using Dratanor.Oak.Core.SyntaxStructure.Selectors;
using Dratanor.Oak.UI.Services;
using System;
using System.Linq;
using Dratanor.Dynamic.Settings;

namespace Dratanor.Oak.UI.ViewModels.ToolboxEdits.Properties
{
    public sealed class GanttAxisFitScaleToggleVM
        : FloaterToggleVM<GanttObjectResult>, IInjectableViewModel, IViewable
    {
        private IStatefulCommandHandlerContainer _commands;

        public GanttAxisFitScaleToggleVM(
            IResultInspector resultInspector,
            IStatefulCommandHandlerContainer commands) 
            : base(resultInspector)
        {
            _commands = commands;

            this.TooltipDisabled = "Fit date range to content";
            this.TooltipEnabled = "Disable fit date range to content";
        }        

        protected override void ExecuteDisabled()
        {
            // _ganttObjectResult is filled only by UpdateState, so no range can be computed before
            // the first state update has run.
            if (_ganttObjectResult == null) return;
            if (!_pageObjectKey.HasValue) return;

            var syntaxNodePath = new SyntaxNodePath(_ganttObjectResult.Package.SyntaxTree.RootNode);
            var plot = syntaxNodePath.GetDescendents<GanttPlotAnnotation>().MaybeFirst();
            // Without a Gantt plot annotation there is no first day of week to round by, so
            // nothing is applied.
            if (plot.Value == null) return;
            var firstDayOfWeek = plot.Value.Annotation.DateAxisConfiguration.FirstDayOfWeek;
            var processes = syntaxNodePath.GetDescendents<GanttProcessAnnotation>();
            var milestones = syntaxNodePath.GetDescendents<GanttMilestoneAnnotation>();

            var now = DateTime.UtcNow;

            // Union drops duplicate dates. DefaultIfEmpty lets Min and Max below work on a chart
            // with no processes or milestones, where both bounds become the current UTC time.
            var dates = processes.Select(x => x.Annotation.Start)
                .Union(processes.Select(x => x.Annotation.End))
                .Union(milestones.Select(x => x.Annotation.DateTime))
                .DefaultIfEmpty(now);

            var dateAxisSettings = _ganttObjectResult.GanttObject.Structure.DateAxisSettings;
            var minModable = dateAxisSettings.MinValue;
            var maxModable = dateAxisSettings.MaxValue;

            var min = dates.Min();
            var max = dates.Max();

            // The raw span is passed with each bound's current mode, the granularity levels and
            // the first day of week, and the returned pair becomes the new manual range.
            var (atr, ato) = DateAxisResources.CalculateMinMaxDatesByGranularity(
                dateAxisSettings.Levels, 
                min,
                max, 
                minModable.Mode,
                maxModable.Mode,
                firstDayOfWeek);

            _commands.Bake(new SetGanttDateAxisManualCommand(_pageObjectKey.Value, atr, ato)).Execute();
        }

        protected override void ExecuteEnabled()
        {
            if (!_pageObjectKey.HasValue)
                return;

            _commands.Bake(new SetGanttDateAxisAutomaticCommand(_pageObjectKey.Value)).Execute();          
        }

        private GanttObjectResult _ganttObjectResult;

        public void Set(PageObjectKey pageObjectKey)
        {
            _pageObjectKey = pageObjectKey;
            base.Set(pageObjectKey);
        }

        private PageObjectKey? _pageObjectKey;

        protected override bool? UpdateState(GanttObjectResult pageObjectResult)
        {
            // Cached so that ExecuteDisabled can reach the syntax tree and date axis settings of
            // the latest result.
            _ganttObjectResult = pageObjectResult;
            var dateAxisSettings = _ganttObjectResult.GanttObject.Structure.DateAxisSettings;
            var minValue = dateAxisSettings.MinValue;
            var maxValue = dateAxisSettings.MaxValue;

            // Mixed modes, such as an automatic minimum with a manual maximum, report false.
            return minValue.Mode == AxisValueMode.Automatic && maxValue.Mode == AxisValueMode.Automatic;
        }
    }
}
