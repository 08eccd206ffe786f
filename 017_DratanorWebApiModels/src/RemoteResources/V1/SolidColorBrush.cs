using System;

namespace Dratanor.WebApi.Models.RemoteResources.V1
{
    public sealed class SolidColorBrush : IBrush
    {
        public SolidColorBrush(Color color)
        {
            Color = color ?? throw new ArgumentNullException(nameof(color));
        }

        public Color Color { get; }

        public override bool Equals(object? obj) => obj is SolidColorBrush other && Color.Equals(other.Color);

        public override int GetHashCode() => Color.GetHashCode();
    }
}
