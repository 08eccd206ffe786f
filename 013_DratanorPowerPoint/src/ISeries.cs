using Dratanor.Office;
using Dratanor.Office.Augmentation;

namespace Dratanor.PowerPoint
{
    /// <summary>
    /// One chart series with its chart type, name, data labels, points and format. Values and
    /// XValues are typed as object, so callers must cast them. AxisGroup is the only member here
    /// that can be set.
    /// </summary>
    public interface ISeries
    {
        AxisGroup AxisGroup { get; set; }
        ChartType ChartType { get; }
        IDataLabelCollection DataLabels { get; }
        IChartFormat Format { get; }
        bool HasDataLabels { get; }
        string Name { get; }
        IPointCollection Points { get; }
        object Values { get; }
        object XValues { get; }
    }
}
