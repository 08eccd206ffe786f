using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Modification.Styling;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.Theming;

namespace Dratanor.Oak.Core.Processes.PageObjectProcesses;

/// <summary>
/// Holds a font colour for a target and wraps the pointer as an actual font colour value when
/// constructed.
/// </summary>
public sealed class SetGanttObjectFontColorProcess : IProcess<GanttObject,GanttObject>
{
    private readonly IFontColorValue _fontColorValue;
    private readonly IStaticCustomizationTarget _target;
    public SetGanttObjectFontColorProcess(IStaticCustomizationTarget target, IColorPointer fontColor)
    {
        _target = target;
        // The pointer is wrapped once here, so each later use reads the same value object.
        _fontColorValue = new ActualFontColorValue(fontColor);
    }

    public GanttObject Resolve(GanttObject input)
    {
        // The text setters return ITextStaticStyle; the Gantt style is cast back so the object
        // keeps its Gantt-specific style.
        var style = (IStaticGanttObjectStyle)input.Style.WithFontColor(input.Style.FontColor.Push(_target, _fontColorValue));
        return input.WithStyle(style);
    }
}
