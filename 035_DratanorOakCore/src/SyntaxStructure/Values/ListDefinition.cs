/*
 * Defines list settings as immutable records. ContinuationListDefinition wraps an existing
 * ListDefinition and forwards every property to it, differing only in its type and its ToString
 * marker.
 */
using Dratanor.Elements.Primitives;
using Grunt.Chromatics;

namespace Dratanor.Oak.Core.SyntaxStructure.Values;

public sealed record ListDefinition
    (
    int Level,
    BulletStyle Style,
    Color? BulletColor = null,
    double? BulletSize = null
    ) : IListDefinition
{
    /// <summary>
    /// IsNone checks only Style, so any definition whose style is BulletStyle.None counts as none,
    /// whatever its level or bullet settings.
    /// </summary>
    public static readonly ListDefinition None = new ListDefinition(0, BulletStyle.None);

    public bool IsNone => Style == BulletStyle.None;

    public override string ToString() => $"{Level}:{Style}";
}

public sealed record ContinuationListDefinition
    (
    ListDefinition Source
    ) : IListDefinition
{
    /// <summary>
    /// Each property reads from Source, so two continuations are equal as records when their
    /// sources are equal.
    /// </summary>
    public bool IsNone => Source.IsNone;
    public int Level => Source.Level;
    public BulletStyle Style => Source.Style;
    public Color? BulletColor => Source.BulletColor;
    public double? BulletSize => Source.BulletSize;

    public override string ToString() => $"[Chained] {Level}:{Style}";
}
