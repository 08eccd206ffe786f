/*
 * Describes one color-scale stop: a fill color, a value mode chosen from Types, an optional custom
 * value, and GetValue, which turns a set of data values into a number.
 */
using System.Collections.Generic;
using Grunt.Chromatics;

namespace Dratanor.Oak.Core.Modification
{
    public enum ScaleStopType
    {
        Minimum,
        MidPoint,
        Maximum
    }
        
    public interface IScaleColorStop
    {
        IEnumerable<(ScaleStopValueMode Value, string Description)> Types { get; }

        double CustomValue { get; set; }

        Color FillColor { get; set; }

        bool HasCustomValue { get; }

        ScaleStopValueMode SelectedMode { get; set; }

        string PropertyFillColor { get; }

        double GetValue(IEnumerable<double> values);
    }
}
