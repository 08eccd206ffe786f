/*
 * Turns a label text and a RibbonLabelDisplay choice into a label string and a showLabel flag,
 * then builds labelControl elements from that pair. MenuButtonElement uses the same struct for its
 * label.
 */
using Dratanor.Office.Extensibility.Attributes;
using Dratanor.Office.Extensibility.Interfaces;
using System;

namespace Dratanor.Office.Extensibility.Elements
{
    /// <summary>
    /// default(LabelAttributeElement) skips this constructor, which gives a null Label and
    /// ShowLabel false.
    /// </summary>
    public struct LabelAttributeElement
    {
        public LabelAttributeElement(string originalLabel, RibbonLabelDisplay display)
        {
            Label = CalculateDisplay(originalLabel, display);
            // Only None hides the label. SpaceNarrow returns the same single space but keeps
            // ShowLabel true.
            ShowLabel = display != RibbonLabelDisplay.None;
        }

        public string Label { get; }
        public bool ShowLabel { get; }

        private static string CalculateDisplay(string originalLabel, RibbonLabelDisplay display)
        {
            switch (display)
            {
                case RibbonLabelDisplay.None:
                    return " ";
                case RibbonLabelDisplay.Visible:
                    return originalLabel;
                case RibbonLabelDisplay.SpaceNarrow:
                    return " ";
                // The Space cases return whitespace-only text built from en space (U+2002), em
                // space (U+2003), zero-width space (U+200B) and plain spaces, so no visible
                // characters appear.
                case RibbonLabelDisplay.SpaceNormal:
                    return "\u2002";
                case RibbonLabelDisplay.SpaceWide:
                    return "\u2002\u200B ";
                case RibbonLabelDisplay.SpaceExtraWide:
                    return "\u2003\u200B\u2003";
                // Any value outside the listed cases, such as an integer cast to the enum, throws.
                default:
                    throw new NotSupportedException($"Unsupported display type: [{display}]");
            }
        }

        public LabelAttribute GetAttribute()
        {
            return new LabelAttribute(new Property(Label));
        }
    }

    public class LabelElement : ElementBase, IBoxChild, IGroupChild, IGalleryChild
    {
        public static LabelElement Create(string id, LabelAttributeElement label)
        {
            return new LabelElement(IdAttribute.Custom(id), label.GetAttribute(), new ShowLabelAttribute(label.ShowLabel));
        }

        private LabelElement(IdAttribute id, LabelAttribute label, ShowLabelAttribute showLabel) : base("labelControl", new IAttribute[] { id, label, showLabel })
        {
        }
    }
}
