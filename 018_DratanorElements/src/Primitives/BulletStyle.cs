/*
 * Bullet choices for list items. Members with a Description attribute carry a readable label, such
 * as "123" for Numeric or "En dash" for EnDash; the others have none. ABC and abc are separate
 * members because C# names are case-sensitive. Values count up from zero in declaration order, so
 * inserting a member shifts every value after it.
 */
using System;
using System.ComponentModel;

namespace Dratanor.Elements.Primitives
{
    /// <summary>
    /// Specifies the bullet style, to be rendered before each list item
    /// </summary>
    public enum BulletStyle
    {
        None,
        Bullet,
        Dash,
        ABC,
        abc,
        [Description("123")]
        Numeric,
        Square,
        [Description("Circle (open)")]
        CircleOpen,
        [Description("Square (open)")]
        SquareOpen,
        Diamond,
        [Description("Diamond (ornate)")]
        DiamondOrnate,
        [Description("Triangle (right)")]
        TriangleRight,
        [Description("Triangle (small)")]
        TriangleSmall,
        [Description("En dash")]
        EnDash,
        [Description("Em dash")]
        EmDash,
        Arrow,
        Arrowhead,
        Chevron,
        Checkmark,
        Star,
        [Description("Star (four-pointed)")]
        StarFourPointed,
        Asterisk,
        Dagger,
        [Description("Double dagger")]
        DoubleDagger,
        [Description("Section sign")]
        SectionSign,
    }
}
