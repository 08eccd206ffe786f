/*
 * Describes a stroke as a colour and a thickness, immutable and compared by value.
 */
using System;
using Dratanor.WebApi.Models.Converters.Newtonsoft;

namespace Dratanor.WebApi.Models.RemoteResources.V1
{
    [Newtonsoft.Json.JsonConverter(typeof(PenConverterNS))]
    [System.Text.Json.Serialization.JsonConverter(typeof(PenConverter))]
    public sealed class Pen : IEquatable<Pen>
    {
        /// <summary>
        /// Each access builds a new pen with all colour components at zero and a thickness of zero.
        /// Because equality is by value, any two None pens are equal.
        /// </summary>
        public static Pen None => new Pen(new Color(0, 0, 0, 0), 0);

        public Pen(Color color, double thickness)
        {
            Color = color;
            Thickness = thickness;
        }

        public Color Color { get; }

        public double Thickness { get; }

        public bool Equals(Pen? other)
        {
            if (other is null) return false;
            
            // Thickness uses exact double equality, so 1.0 and 1.0000001 are different pens.
            return Color.Equals(other.Color) && Thickness == other.Thickness;
        }

        public override bool Equals(object? obj)
        {
            var p = obj as Pen;
            return p != null && Equals(p);
        }

        public override int GetHashCode()
        {
            // unchecked lets the multiplications wrap on overflow even when checked arithmetic is
            // enabled.
            unchecked
            {
                const int HashingBase = -2034476435;
                var hash = HashingBase;
                hash = (hash * -1521134295) + Color.GetHashCode();
                hash = (hash * -1521134295) + Thickness.GetHashCode();
                return hash;
            }
        }
    }
}
