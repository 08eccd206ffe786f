/*
 * Mirrors the runtime border style from the content layer as a record of colour, thickness and
 * line style, and converts in both directions. The two conversion methods each map the line style
 * enum case by case, so every listed member survives a round trip. Any value outside the listed
 * cases becomes Solid on the way across.
 */
using Dratanor.Data.Infrastructure.Content;
using Grunt.Chromatics;

namespace Dratanor.Data.Infrastructure.DataLayers.DenseData;
public sealed record BorderStyle(Color Color, double Thickness, BorderLineStyle LineStyle)
{
    /// <summary>
    /// A null source yields null instead of a default border, so a missing border stays missing
    /// after conversion.
    /// </summary>
    public static BorderStyle? FromRuntimeValue(Content.BorderStyle? source)
    {
        if (source is null)
        {
            return null;
        }
        // Each known member maps to its namesake, and an unlisted value falls to the discard arm
        // as Solid. For example, a cast integer that matches no member comes back as Solid, not an
        // error.
        var LineStyle = source.LineStyle switch
        {
            Content.BorderLineStyle.Solid => BorderLineStyle.Solid,
            Content.BorderLineStyle.Double => BorderLineStyle.Double,
            Content.BorderLineStyle.Dot => BorderLineStyle.Dot,
            Content.BorderLineStyle.SpacedDot => BorderLineStyle.SpacedDot,
            Content.BorderLineStyle.Dash => BorderLineStyle.Dash,
            Content.BorderLineStyle.MediumDash => BorderLineStyle.MediumDash,
            Content.BorderLineStyle.LongDash => BorderLineStyle.LongDash,
            Content.BorderLineStyle.DashDot => BorderLineStyle.DashDot,
            Content.BorderLineStyle.DashDotDot => BorderLineStyle.DashDotDot,
            _ => BorderLineStyle.Solid
        };
        return new BorderStyle(source.Color, source.Thickness, LineStyle);
    }

    /// <summary>
    /// Unlike the other direction, this always returns a non-null value, because the record itself
    /// holds every part.
    /// </summary>
    public Content.BorderStyle ToRuntimeValue()
    {
        var lineStyle = LineStyle switch
        {
            BorderLineStyle.Solid => Content.BorderLineStyle.Solid,
            BorderLineStyle.Double => Content.BorderLineStyle.Double,
            BorderLineStyle.Dot => Content.BorderLineStyle.Dot,
            BorderLineStyle.SpacedDot => Content.BorderLineStyle.SpacedDot,
            BorderLineStyle.Dash => Content.BorderLineStyle.Dash,
            BorderLineStyle.MediumDash => Content.BorderLineStyle.MediumDash,
            BorderLineStyle.LongDash => Content.BorderLineStyle.LongDash,
            BorderLineStyle.DashDot => Content.BorderLineStyle.DashDot,
            BorderLineStyle.DashDotDot => Content.BorderLineStyle.DashDotDot,
            _ => Content.BorderLineStyle.Solid
        };
        // Colour and thickness are passed through unchanged, so only the line style goes through a
        // mapping.
        return new Content.BorderStyle(Color, Thickness, lineStyle);
    }
}
