/*
 * Turns a label text and a display mode into the label string and showLabel flag that element
 * factories put on their controls.
 */
using System;
using Dratanor.Office.Extensibility.Attributes;

namespace Dratanor.Office.Extensibility.Elements
{
    public struct LabelAttributeElement
    {
        /// <summary>
        /// Every mode except Visible replaces the caption with spacing text, and ShowLabel is false
        /// only for None.
        /// </summary>
        public LabelAttributeElement(string originalLabel, RibbonLabelDisplay display)
        {
            Label = CalculateDisplay(originalLabel, display);
            ShowLabel = display != RibbonLabelDisplay.None;
        }

        public string Label { get; }

        public bool ShowLabel { get; }

        private static string CalculateDisplay(string originalLabel, RibbonLabelDisplay display)
        {
            // The spacing modes get wider Unicode spaces: SpaceNormal is an en space (U+2002),
            // SpaceWide is an en space plus a zero-width space (U+200B) and a trailing space, and
            // SpaceExtraWide is two em spaces (U+2003) around a zero-width space.
            switch (display)
            {
                case RibbonLabelDisplay.None:
                    return " ";

                case RibbonLabelDisplay.Visible:
                    return originalLabel;

                case RibbonLabelDisplay.SpaceNarrow:
                    return " ";

                case RibbonLabelDisplay.SpaceNormal:
                    return "\u2002";

                case RibbonLabelDisplay.SpaceWide:
                    return "\u2002\u200B ";

                case RibbonLabelDisplay.SpaceExtraWide:
                    return "\u2003\u200B\u2003";

                // Any enum value outside the six handled cases throws NotSupportedException naming
                // the value.
                default:
                    throw new NotSupportedException(
                        $"Unsupported display type: [{display}]");
            }
        }

        /// <summary>
        /// Wraps the computed Label rather than the original text, so None still produces a
        /// one-character label while ShowLabel is false.
        /// </summary>
        public LabelAttribute GetAttribute()
            => new LabelAttribute(new Property(this.Label));
    }
}
