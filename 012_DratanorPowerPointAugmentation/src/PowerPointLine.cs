/*
 * Immutable value describing a shape outline's color, weight and dash style, with value equality
 * so that two descriptions read from a shape can be compared.
 */
using Dratanor.Foundation;
using Dratanor.Office.Augmentation;
using Dratanor.Office.Augmentation.Types;
using System;
using System.Collections.Generic;

namespace Dratanor.PowerPoint.Augmentation
{
    public struct PowerPointLine
    {
        /// <summary>
        /// Stands for a hidden line: no color, zero weight and a solid dash.
        /// </summary>
        public static readonly PowerPointLine None = new PowerPointLine(OfficeColor.None, 0.0f, DashStyle.Solid);

        public PowerPointLine(OfficeColor color, float weight, DashStyle dashStyle)
        {
            Color = color;
            // Negative weights are clamped, so -2 becomes 0.
            Weight = Math.Max(0.0f, weight);
            DashStyle = dashStyle;
        }

        public OfficeColor Color { get; }
        public DashStyle DashStyle { get; }
        public float Weight { get; }

        public override bool Equals(object obj)
        {
            if (!(obj is PowerPointLine))
            {
                return false;
            }

            var line = (PowerPointLine)obj;
            // Weight is compared with exact float equality.
            return EqualityComparer<OfficeColor>.Default.Equals(Color, line.Color) &&
                   DashStyle == line.DashStyle &&
                   Weight == line.Weight;
        }

        public override int GetHashCode()
        {
            return HashCode.Combine(Color, DashStyle, Weight);
        }
    }
}
