using System;

namespace Dratanor.WebApi.Models.RemoteResources.V1
{
    /// <summary>
    /// An sRGB colour with alpha, as a remote vector image carries it.
    /// </summary>
    [System.Text.Json.Serialization.JsonConverter(typeof(ColorConverter))]
    public sealed class Color : IEquatable<Color>
    {
        public Color(byte r, byte g, byte b, byte a)
        {
            R = r;
            G = g;
            B = b;
            A = a;
        }

        public byte A { get; }

        public byte B { get; }

        public byte G { get; }

        public byte R { get; }

        public bool Equals(Color? other) => other is not null && R == other.R && G == other.G && B == other.B && A == other.A;

        public override bool Equals(object? obj) => Equals(obj as Color);

        public override int GetHashCode() => (R << 24) | (G << 16) | (B << 8) | A;
    }
}
