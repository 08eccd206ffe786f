/*
 * One observed value axis result, pairing value axis settings with a page object result, a plot
 * definition and an immutable array of plot definition notifications as warnings.
 */
using System.Collections.Immutable;
using Dratanor.Oak.Core.Chart;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Modification.Modifiers.Generation1.Settings;
using Dratanor.Oak.Core.NotificationSystem;
using Dratanor.Oak.Core.Plotting;

namespace Dratanor.Oak.Core.Processes.Observers;

public interface IValueAxisObserverResult
{
    IPageObjectResult PageObjectResult { get; }
    IPlotDefinition PlotDefinition { get; }
    ValueAxisSettings ValueAxis { get; }
    ImmutableArray<IPageObjectPlotDefinitionNotification> Warnings { get; }
}
