/*
 * Holds the visual settings of a value axis, fixed at construction. The tickmark offset depends on
 * both the axis side and the tickmark placement. The line-break style cannot be set here.
 */
using Dratanor.Elements.Primitives;
using Dratanor.Library.Extensions;
using Dratanor.Oak.Core.Enums;
using Grunt.Chromatics;
namespace Dratanor.Oak.Core.PlotRendering;

public sealed class ValueAxisStyle
{
    public ValueAxisStyle(Color lineColor, Position position, TickmarkPosition tickMarkPosition, int zOrder, double lineThickness)
    { 
        this.LineColor = lineColor;
        this.Position = position;
        this.TickMarkPosition = tickMarkPosition;
        this.ZOrder = zOrder;
        this.LineThickness = lineThickness;
    }

    /// <summary>
    /// Always returns the shared default, whatever colour or thickness this axis was given.
    /// </summary>
    public LineBreakStyle LineBreakStyle => LineBreakStyle.Default;

    public Color LineColor { get; }
    public double LineThickness { get; }

    public Position Position { get; }

    public TickmarkPosition TickMarkPosition { get; }

    public int ZOrder { get; }

    /// <summary>
    /// Left or Right axes get 5 with the Outside flag and 2 without it, and every other Position
    /// gets 6 or 3. Because HasFlag is used, any combination that includes Outside counts as
    /// outside.
    /// </summary>
    public double GetTickmarkOffsetMagnitude()
    {
        if (this.Position == Position.Left || this.Position == Position.Right)
        {
            if (this.TickMarkPosition.HasFlag(TickmarkPosition.Outside))
            {
                return 5;
            }
            else
            {
                return 2;
            }
        }
        else
        {
            if (this.TickMarkPosition.HasFlag(TickmarkPosition.Outside))
            {
                return 6;
            }
            else
            {
                return 3;
            }
        }
    }
}
