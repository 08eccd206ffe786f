using Dratanor.Foundation;
using Dratanor.Oak.Core.Chart;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Modification.Styling;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.Theming;

namespace Dratanor.Oak.Core.Behavior.Processes;

public sealed class SetChartObjectFontSizeProcess : IProcess<ChartObject, ChartObject>
{
    /// <summary>
    /// The size is stored exactly as passed, with no check on its range.
    /// </summary>
    private readonly double _fontSize;

    public SetChartObjectFontSizeProcess(double fontSize)
    {
        _fontSize = fontSize;
    }

    public double FontSize => _fontSize;
}
