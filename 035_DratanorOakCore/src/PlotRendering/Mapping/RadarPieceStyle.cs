/*
 * Holds a radar piece's fill and outline settings. SameFill compares only the fill color, while
 * SameOutline compares the outline color, thickness and OutlineLine together and ignores the fill.
 */
using System;
using System.Collections.Immutable;
using Dratanor.Elements.Primitives;
using Grunt.Chromatics;

namespace Dratanor.Oak.Core.PlotRendering.Mapping;


public readonly record struct RadarPieceStyle(Color Fill, Color OutlineColor, double OutlineThickness, Line OutlineLine)
{
    public bool SameFill(RadarPieceStyle other) => Fill == other.Fill;

    public bool SameOutline(RadarPieceStyle other) => 
        OutlineColor == other.OutlineColor 
        && OutlineThickness.Equals(other.OutlineThickness)
        && object.Equals(OutlineLine, other.OutlineLine);
}
