/*
 * Immutable record pairing a value and its axis with a radar centre, an inversion flag and an
 * optional label number format.
 */
using Dratanor.Library.Geometry;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.PlotRendering;
using Dratanor.Oak.Core.SyntaxStructure;

namespace Dratanor.Oak.Core.Rendering;

public sealed record RadarValueLineTarget(
    ModifierAuxiliaryKey AuxiliaryKey,
    double Value,
    IValueAxis ValueAxis,
    Point Center,
    bool Inverted,
    INumberFormat LabelNumberFormat = null);
