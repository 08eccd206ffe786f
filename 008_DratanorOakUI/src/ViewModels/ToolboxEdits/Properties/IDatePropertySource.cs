/*
 * Source of a date paired with the first day of the week, settable by date.
 */
using System;

namespace Dratanor.Oak.UI.ViewModels.ToolboxEdits.Properties
{
    public interface IDatePropertySource
    {
        IObservable<(DateTime date, DayOfWeek firstDayOfTheWeek)> Observable { get; }
        void Set(DateTime value);
    }
}
