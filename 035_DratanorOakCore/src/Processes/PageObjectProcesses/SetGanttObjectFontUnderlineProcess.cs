using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Modification.Styling;
using Dratanor.Oak.Core.SyntaxStructure;

namespace Dratanor.Oak.Core.Processes.PageObjectProcesses;

/// <summary>
/// Carries an underline flag and its customization target; both are fixed at construction.
/// </summary>
public sealed class SetGanttObjectFontUnderlineProcess : IProcess<GanttObject,GanttObject>
{
    public SetGanttObjectFontUnderlineProcess(IStaticCustomizationTarget target,bool isUnderline)
    {
        Target = target;
        IsUnderline = isUnderline;
    }

    /// <summary>
    /// True and false are both explicit settings for the target.
    /// </summary>
    public bool IsUnderline { get; }
    public IStaticCustomizationTarget Target { get; }

    public GanttObject Resolve(GanttObject input)
    {
        // The text setters return ITextStaticStyle; the Gantt style is cast back so the object
        // keeps its Gantt-specific style.
        var style = (IStaticGanttObjectStyle)input.Style.WithFontUnderline(input.Style.FontUnderline.Push(Target, new ActualFontUnderlineValue(IsUnderline)));
        return input.WithStyle(style);
    }
}
