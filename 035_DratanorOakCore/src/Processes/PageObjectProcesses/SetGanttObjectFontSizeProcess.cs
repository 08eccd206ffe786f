/*
 * Sets a Gantt object's font size by pushing a size value onto the current style's font size under
 * the given target. The general text setter result is cast back to the Gantt style before it goes
 * into a copy of the object.
 */
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Modification.Styling;
using Dratanor.Oak.Core.SyntaxStructure;

namespace Dratanor.Oak.Core.Processes.PageObjectProcesses;

public sealed class SetGanttObjectFontSizeProcess : IProcess<GanttObject,GanttObject>
{
    private readonly IFontSizeValue _fontSize;
    private readonly IStaticCustomizationTarget _target;
    public SetGanttObjectFontSizeProcess(IStaticCustomizationTarget target, IFontSizeValue fontSize)
    {
        _target = target;
        _fontSize = fontSize;
    }
    /// <summary>
    /// These expose the constructor arguments read-only; Resolve reads the backing fields directly.
    /// </summary>
    public IFontSizeValue FontSize => _fontSize;
    public IStaticCustomizationTarget Target => _target;

    public GanttObject Resolve(GanttObject input)
    {
        // The text setters return ITextStaticStyle; the Gantt style is cast back so the object
        // keeps its Gantt-specific style.
        var style = (IStaticGanttObjectStyle)input.Style.WithFontSize(input.Style.FontSize.Push(_target, _fontSize));
        return input.WithStyle(style);
    }
}
