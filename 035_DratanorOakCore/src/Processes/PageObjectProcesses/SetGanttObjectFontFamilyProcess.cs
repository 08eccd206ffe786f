/*
 * Sets a Gantt object's font family by pushing a font key customization onto the current style
 * under the given target and storing the resulting style in a copy of the object.
 */
using Dratanor.Foundation;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Modification.Styling;

namespace Dratanor.Oak.Core.Processes.PageObjectProcesses;

public sealed class SetGanttObjectFontFamilyProcess : IProcess<GanttObject,GanttObject>
{
    private readonly FontFamilyKey _fontKey;
    private readonly IStaticCustomizationTarget _target;
    public SetGanttObjectFontFamilyProcess(IStaticCustomizationTarget target, FontFamilyKey fontKey)
    {
        _target = target;
        _fontKey = fontKey;
    }

    public GanttObject Resolve(GanttObject input)
    {
        // The step order matches the other Gantt setters: create the customization, push it,
        // rebuild the style, then rebuild the object.
        return new StaticCustomization<FontFamilyKey>(_target,_fontKey).Pipe(input.Style.FontFamily.Push).Pipe(input.Style.WithFontFamily).Pipe(input.WithStyle);
    }
}
