/*
 * Nullable, so the Gantt font size preference can be absent.
 */
namespace Dratanor.Oak.Core.Configuration;

public interface IGanttPreferenceConfiguration
{
    double? GanttFontSize { get; }
}
