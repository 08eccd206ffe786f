/*
 * Gantt object style: a text style plus customization stacks for border, fill, font family,
 * date-time format, label calculation, placement and visibility, line dash and thickness, marker
 * kind and pattern. Each of these has a With method returning an IStaticGanttObjectStyle. The
 * inherited text setters are not re-declared here, so WithFontSize and its siblings return only an
 * ITextStaticStyle, and the Gantt members are lost unless the caller casts back.
 */
namespace Dratanor.Oak.Core.Modification.Styling;

using Dratanor.Data.Infrastructure;
using Dratanor.Data.Infrastructure.Primitives;
using Dratanor.Elements.Primitives;
using Dratanor.Oak.Core.Enums;
using Dratanor.Oak.Core.Plotting;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Values;
using Dratanor.Oak.Core.Theming;

public interface IStaticGanttObjectStyle : ITextStaticStyle, IDataEquatable<IStaticGanttObjectStyle>
{
    StaticCustomizationStack<IColorPointer> BorderColor { get; }
    StaticCustomizationStack<double> BorderThickness { get; }
    StaticCustomizationStack<IColorPointer> FillColor { get; }
    StaticCustomizationStack<FontFamilyKey> FontFamily { get; }
    /// <summary>
    /// Format is a date-time invariant format stack, not a number format.
    /// </summary>
    StaticCustomizationStack<DateTimeInvariantFormat> Format { get; }
    StaticCustomizationStack<ILabelCalculation> LabelCalculation { get; }
    StaticCustomizationStack<ILabelPlacement> LabelPlacement { get; }
    StaticCustomizationStack<bool> LabelVisibility { get; }
    StaticCustomizationStack<Line> LineDashStyle { get; }
    StaticCustomizationStack<double> LineThickness { get; }
    StaticCustomizationStack<MarkerKind> MarkerKind { get; }
    StaticCustomizationStack<IPattern> Pattern { get; }

    /// <summary>
    /// Each With method takes the complete stack for its property, so callers build the new stack
    /// before the call.
    /// </summary>
    IStaticGanttObjectStyle WithBorderColor(StaticCustomizationStack<IColorPointer> borderColor);
    IStaticGanttObjectStyle WithBorderThickness(StaticCustomizationStack<double> borderThickness);
    IStaticGanttObjectStyle WithFillColor(StaticCustomizationStack<IColorPointer> fillColor);
    IStaticGanttObjectStyle WithFontFamily(StaticCustomizationStack<FontFamilyKey> fontFamily);
    IStaticGanttObjectStyle WithFormat(StaticCustomizationStack<DateTimeInvariantFormat> format);
    IStaticGanttObjectStyle WithLabelCalculation(StaticCustomizationStack<ILabelCalculation> labelCalculation);
    IStaticGanttObjectStyle WithLabelPlacement(StaticCustomizationStack<ILabelPlacement> labelPlacement);
    IStaticGanttObjectStyle WithLabelVisibility(StaticCustomizationStack<bool> labelVisibility);
    IStaticGanttObjectStyle WithLineDashStyle(StaticCustomizationStack<Line> lineDashStyle);
    IStaticGanttObjectStyle WithLineThickness(StaticCustomizationStack<double> lineThickness);
    IStaticGanttObjectStyle WithMarkerKind(StaticCustomizationStack<MarkerKind> markerKind);
    IStaticGanttObjectStyle WithPattern(StaticCustomizationStack<IPattern> pattern);
}
