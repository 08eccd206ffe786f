namespace Dratanor.Oak.UI.ViewModels.ToolboxEdits.Properties;

using System;
using System.Linq;
using System.Reactive.Linq;
using Dratanor.Dynamic.Settings;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Commands;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.PlotRendering;
using Dratanor.Oak.UI.Gizmos.Common;

/// <summary>
/// The range of one plot's date category axis: the dates its arranged axis spans and the first day
/// of its week, followed through the plot inspector. A range picked sets both ends of the chart's
/// date axis as manual values.
/// </summary>
public sealed class DateCategoryAxisRangePropertySource : IDateRangePropertySource
{
	private readonly IStatefulCommandHandlerContainer _commands;
	private readonly PageObjectKey _pageObjectKey;

	public DateCategoryAxisRangePropertySource(PageObjectKey pageObjectKey, PlotDefinitionKey plotDefinitionKey, IPlotInspector plotInspector, IStatefulCommandHandlerContainer commands)
	{
		_pageObjectKey = pageObjectKey;
		_commands = commands ?? throw new ArgumentNullException(nameof(commands));
		// A result without the plot, or a plot whose axis holds no dates, publishes nothing.
		Observable = plotInspector.ObservePlotInfo(pageObjectKey, plotDefinitionKey)
			.Select(x => x?.PlotControlArrangeData.VectorPackages.Select(p => (p.Space as ICategoricalPlotSpace)?.CategoryAxis).OfType<DateCategoryAxis>().FirstOrDefault())
			.Where(x => x != null)
			.Select(x => (x.MinValue, x.MaxValue, x.FirstDayOfWeek))
			.DistinctUntilChanged();
	}

	public IObservable<(DateTime start, DateTime end, DayOfWeek firstDayOfTheWeek)> Observable { get; }

	public void SetRange(DateTime start, DateTime end)
	{
		_commands.Bake(new SetDateAxisMinCommand(_pageObjectKey, start, AxisValueMode.Manual)).Execute();
		_commands.Bake(new SetDateAxisMaxCommand(_pageObjectKey, end, AxisValueMode.Manual)).Execute();
	}
}
