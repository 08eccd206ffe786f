/*
 * Replaces the alpha of the inherited colour with one derived from a validated transparency, and
 * reports this value's own origin. Colours that are already fully transparent are left unchanged.
 */
using System;
using Grunt.Chromatics;

namespace Dratanor.Oak.Core.SyntaxStructure.Values;

public sealed class TransparencyValue : ISyntaxPropertyValue<Color>
{
    public TransparencyValue(double transparency, PropertyOrigin origin)
    {
        // Bounds are inclusive: 0 and 1 are accepted, while NaN, infinities and values outside
        // that range throw.
        if (double.IsNaN(transparency) || double.IsInfinity(transparency) || transparency is < 0 or > 1)
            throw new ArgumentOutOfRangeException(nameof(transparency), transparency, "Transparency must be a finite value in [0, 1]");
        Transparency = transparency;
        Origin = origin;
    }

    public PropertyOrigin Origin { get; }
    
    public double Transparency { get; }

    /// <summary>
    /// Rounds away from zero. Transparency 0.5 gives 127.5, which becomes 128. A transparency of 0
    /// gives 255 and 1 gives 0.
    /// </summary>
    public static byte ToAlpha(double transparency) =>
        (byte)Math.Round(255.0d * (1.0d - transparency), MidpointRounding.AwayFromZero);
    
    public ITraceableValue<Color> ResolveValue(ISyntaxAmbientContext ambientContext, ISyntaxChainedValueResolver<Color> chainedProperty, ISyntaxPropertyCollection properties, ISyntaxCalculationResultCollection calculations)
    {
        var colour = chainedProperty.ResolveValue(ambientContext, calculations);

        // Avoid making an invisible colour visible
        if (colour.A == 0)
            return new TraceableValue<Color>(colour, Origin);
        
        var alpha = ToAlpha(Transparency);
        return new TraceableValue<Color>(Color.FromArgb(alpha, colour.R, colour.G, colour.B), Origin);
    }
}
