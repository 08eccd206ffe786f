/*
 * Defines immutable values describing visual effects: glow, shadow and 3-D visibility, plus
 * Effect, which groups five of them. Each type offers a shared None instance for the absent
 * effect. Glow, Shadow and ThreeD override equality with their own rules, and Effect keeps
 * reference equality. Two Effects built from equal parts are therefore not equal unless they are
 * the same instance.
 */
using Dratanor.Foundation;
using Dratanor.Office.Augmentation;
using System;

namespace Dratanor.PowerPoint.Augmentation
{
    public class Effect
    {
        private static readonly Effect s_none;

        static Effect()
        {
            // Built from each part's None, so Effect.None describes a shape with no glow,
            // reflection, soft edge, 3-D or shadow.
            s_none = new Effect(Glow.None, Reflection.None, SoftEdge.None, ThreeD.None, Shadow.None);
        }

        public static Effect None => s_none;

        public Effect(Glow glow, Reflection reflection, SoftEdge softEdge, ThreeD threeD, Shadow shadow)
        {
            Glow = glow;
            Reflection = reflection;
            SoftEdge = softEdge;
            ThreeD = threeD;
            Shadow = shadow;
        }

        public Glow Glow { get; }

        public Reflection Reflection { get; }

        public Shadow Shadow { get; }

        public SoftEdge SoftEdge { get; }

        public ThreeD ThreeD { get; }
    }

    public class Glow
    {
        public Glow(float radius, SolidColorBrush brush)
        {
            Radius = radius;
            Brush = brush;
        }

        public SolidColorBrush Brush { get; }

        public float Radius { get; }

        public override bool Equals(object obj)
        {
            if (!(obj is Glow glow))
                return false;

            // Radius is compared with exact float equality, so 1.0f and 1.0000001f count as
            // different glows.
            return Radius == glow.Radius && Brush.Equals(glow.Brush);
        }

        public override int GetHashCode() => HashCode.Combine(Radius, Brush);

        /// <summary>
        /// Zero radius with a transparent brush means no visible glow.
        /// </summary>
        public static Glow None { get; } = new Glow(0, Brushes.Transparent);
    }

    public sealed class Shadow
    {
        public Shadow(ShadowType type, ShadowStyle style, SolidColorBrush brush, float size, float blur,
                      float offsetX, float offsetY, bool obscured, bool rotateWithShape, bool visible)
        {
            Type = type;
            Style = style;
            Brush = brush;
            Size = size;
            Blur = blur;
            OffsetX = offsetX;
            OffsetY = offsetY;
            Obscured = obscured;
            RotateWithShape = rotateWithShape;
            Visible = visible;
        }

        public float Blur { get; }

        public SolidColorBrush Brush { get; }

        public bool Obscured { get; }

        public float OffsetX { get; }

        public float OffsetY { get; }

        public bool RotateWithShape { get; }

        public float Size { get; }

        public ShadowStyle Style { get; }

        public ShadowType Type { get; }

        public bool Visible { get; }

        public override bool Equals(object obj)
        {
            if (!(obj is Shadow shadow))
                return false;

            // Only Visible is compared: two visible shadows with different blur, offset or colour
            // are equal, and the hash code uses Visible alone to stay consistent with that.
            return Visible == shadow.Visible;
        }

        public override int GetHashCode() => HashCode.Combine(Visible);

        /// <summary>
        /// Uses a fully transparent black brush, zero sizes and Visible false. It equals any other
        /// shadow that is not visible.
        /// </summary>
        public static Shadow None { get; } = new Shadow(ShadowType.ShadowMixed, ShadowStyle.ShadowStyleOuterShadow, SolidColorBrush.FromARGB(0, 0, 0, 0),
                                                        0, 0, 0, 0, false, false, false);
    }

    public class ThreeD
    {
        public ThreeD(bool visible)
        {
            Visible = visible;
        }

        public bool Visible { get; }

        public override bool Equals(object obj)
        {
            if (!(obj is ThreeD threeD))
                return false;

            return Visible == threeD.Visible;
        }

        public override int GetHashCode() => HashCode.Combine(Visible);

        /// <summary>
        /// None is the invisible case, and it equals any ThreeD built with false.
        /// </summary>
        public static ThreeD None { get; } = new ThreeD(false);
    }
}
