/*
 * Every getter returns a constant: fixed date, detail, duration and warning strings, and ShowRange
 * always true.
 */
using Dratanor.Library.MVVM;

namespace Dratanor.Oak.UI.Design
{
    public class DateToolTipDVM
    {
        public string Date => "Apr 15th 2021";
        public string Detail => "Monday";
        public string Duration => "3 weeks, 2 days";
        public bool ShowRange => true;
        public string Warning => "Dates not recognized";
    }
}
