/*
 * Builds a labelControl element that carries an id, a label text and a showLabel flag taken from a
 * LabelAttributeElement.
 */
using Dratanor.Foundation;
using Dratanor.Office.Extensibility.Attributes;
using Dratanor.Office.Extensibility.Interfaces;

namespace Dratanor.Office.Extensibility.Elements
{
    public class LabelElement : RibbonElement, IBoxChild, IGroupChild, IGalleryChild
    {
        private LabelElement(IdAttribute id, LabelAttribute label, ShowLabelAttribute showLabel)
            : base("labelControl", new RibbonAttribute[] { id, label, showLabel })
        {
        }

        /// <summary>
        /// This factory is the only way to construct the element. The id becomes a plain property,
        /// and label and showLabel both come from the same LabelAttributeElement, so the two stay
        /// consistent.
        /// </summary>
        public static LabelElement Create(string id, LabelAttributeElement label)
        {
            return new LabelElement(
                new IdAttribute(new Property(id)),
                label.GetAttribute(),
                new ShowLabelAttribute(label.ShowLabel));
        }
    }
}
