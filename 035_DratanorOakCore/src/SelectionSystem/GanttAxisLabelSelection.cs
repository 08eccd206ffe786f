/*
 * Selects Gantt axis labels at the date axis level given as granularity.
 */
using Dratanor.Oak.Core.Plotting;
using JetBrains.Annotations;

namespace Dratanor.Oak.Core.SelectionSystem;

[PublicAPI]
public sealed record GanttAxisLabelSelection(DateAxisLevel GranularityLevel) : ILabelSelection;
