/*
 * Holds one line-thickness choice with its caption and works out whether a line is drawn at all.
 */
using System;
using Dratanor.Foundation;
using Dratanor.Library.Extensions;
using Dratanor.Library.Serializable;

namespace Dratanor.Oak.Core.OptionProviders
{
    public class ThicknessOption
    {
        public ThicknessOption(string caption, double value)
        {
            Caption = caption;
            Value = value;
            // A value of zero, or one close to it, means no line.
            ShowLine = !value.IsCloseTo(0);
        }

        public string Caption { get; }
        public bool ShowLine { get; }
        public double Value { get; }

        /// <summary>
        /// Only Value is compared, so options that differ only in caption are equal and hash alike.
        /// </summary>
        public override bool Equals(object obj)
        {
            return obj is ThicknessOption option &&
                Value.Equals(option.Value);
        }

        public override int GetHashCode()
        {
            return HashCode.Combine(Value);
        }
    }
}
