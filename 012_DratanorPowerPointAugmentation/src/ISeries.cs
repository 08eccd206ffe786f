/*
 * A chart series with a settable axis group, plus its chart type, data labels, format, name and
 * points. Values and XValues are wrapped in Maybe<object[]> rather than given as bare arrays.
 */
using Dratanor.Foundation;
using Dratanor.Office.Augmentation;

namespace Dratanor.PowerPoint.Augmentation
{
    public interface ISeries
    {
        AxisGroup AxisGroup { get; set; }
        ChartType ChartType { get; }
        IDataLabelCollection DataLabels { get; }
        IChartFormat Format { get; }
        string Name { get; }
        IPointCollection Points { get; }
        Maybe<object[]> Values { get; }
        Maybe<object[]> XValues { get; }
    }
}
