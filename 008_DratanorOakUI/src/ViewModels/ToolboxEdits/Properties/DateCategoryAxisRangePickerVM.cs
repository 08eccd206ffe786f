/*
 * Exposes a date range picker for the range of a plot's date category axis. Set builds a new
 * DateRangePickerVM around a property source tied to the given page object and plot definition, so
 * Content stays null until Set is called. Dispose releases whichever Content is current at that
 * moment.
 */
namespace Dratanor.Oak.UI.ViewModels.ToolboxEdits.Properties;

using Dratanor.Library.MVVM;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.UI.Gizmos.Common;
using Dratanor.Oak.UI.Services;
using System;

using IResultInspector = Dratanor.Oak.Core.Processes.IResultInspector;

public sealed class DateCategoryAxisRangePickerVM : ViewModelBase, IInjectableViewModel, IDisposable
{
	private readonly IStatefulCommandHandlerContainer _commands;
	private readonly IPlotInspector _plotInspector;

	public DateCategoryAxisRangePickerVM(IPlotInspector plotInspector, IStatefulCommandHandlerContainer commands)
	{
		_plotInspector = plotInspector;
		_commands = commands;
	}

	public DateRangePickerVM Content { get; private set; }

	public void Dispose()
	{
		Content?.Dispose();
	}

	public void Set(PageObjectKey pageObjectKey, PlotDefinitionKey plotDefinitionKey)
	{
		Content = new DateRangePickerVM(new DateCategoryAxisRangePropertySource(pageObjectKey, plotDefinitionKey, _plotInspector, _commands));
	}
}
