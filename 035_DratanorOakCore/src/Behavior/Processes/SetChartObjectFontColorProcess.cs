using System;
using Dratanor.Foundation;
using Dratanor.Oak.Core.Chart;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Modification.Styling;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.Theming;

namespace Dratanor.Oak.Core.Behavior.Processes;

public sealed class SetChartObjectFontColorProcess : IProcess<ChartObject, ChartObject>
{
    private readonly IColorPointer _color;

    public SetChartObjectFontColorProcess(IColorPointer color)
    {
        // A null color fails at construction time rather than when the process is used.
        _color = color ?? throw new ArgumentNullException(nameof(color));
    }
}
