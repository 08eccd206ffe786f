/*
 * Customizes one Gantt activity's appearance by pushing two static customizations onto the
 * object's style. The first sets the fill color, aimed at the activity with the given key. The
 * second sets the font size, aimed at the text inside that activity. The Gantt structure is left
 * untouched.
 */
using Dratanor.Foundation;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Modification.Styling;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Modules;
using Dratanor.Oak.Core.Tables;
using Dratanor.Oak.Core.Theming;

namespace Dratanor.Oak.Core.Processes.PageObjectProcesses;

public sealed class SetGanttActivityStyleProcess(StructureDimensionKey key, GanttActivityStyle style)
    : IProcess<GanttObject, GanttObject>
{
    public StructureDimensionKey Key { get; } = key;

    public GanttActivityStyle Style { get; } = style;

    public GanttObject Resolve(GanttObject input)
    {
        var newStyle = input.Style;
        newStyle = new StaticCustomization<IColorPointer>(new GanttActivityCustomizationTarget(Key), Style.FillColor)
            .Pipe(newStyle.FillColor.Push)
            .Pipe(newStyle.WithFillColor);
        var target = new TextWithinGanttActivityCustomizationTarget(Key);
        // The style's FontSize is wrapped as an actual size before being pushed.
        var value = new ActualFontSizeValue(Style.FontSize);
        var customization = new StaticCustomization<IFontSizeValue>(target, value);
        // Font size uses the style's own PushFontSize helper instead of the property Push/With
        // pair used for the fill color. The result is chained onto the style that already holds
        // the new fill color.
        newStyle = newStyle
            .PushFontSize(customization);
        return input.WithStyle(newStyle);
    }
}
