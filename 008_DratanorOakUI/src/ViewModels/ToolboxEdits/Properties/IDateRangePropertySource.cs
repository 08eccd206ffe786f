/*
 * Source of a start and end date with the first day of the week, settable as a range.
 */
using System;

namespace Dratanor.Oak.UI.ViewModels.ToolboxEdits.Properties
{
    public interface IDateRangePropertySource
    {
        IObservable<(DateTime start, DateTime end, DayOfWeek firstDayOfTheWeek)> Observable { get; }
        void SetRange(DateTime start, DateTime end);
    }
}
