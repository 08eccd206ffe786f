/*
 * Builds a gallery tag that points at a built-in gallery by idMso rather than defining its own
 * items. Each public Create overload pairs with one private constructor. Size is always set, and
 * either a label or a showLabel flag may be added, but never both.
 */
using Dratanor.Office.Extensibility.Attributes;
using Dratanor.Office.Extensibility.Interfaces;

namespace Dratanor.Office.Extensibility.Elements
{
    public class GalleryMsoElement : ElementBase, IGroupChild, IBoxChild
    {
        public static GalleryMsoElement Create(string idMso, Size size)
        {
            return new GalleryMsoElement(IdAttribute.BuiltIn(idMso), new SizeAttribute(size));
        }

        public static GalleryMsoElement Create(string idMso, Size size, bool showLabel)
        {
            return new GalleryMsoElement(IdAttribute.BuiltIn(idMso), new SizeAttribute(size), new ShowLabelAttribute(showLabel));
        }

        /// <summary>
        /// Watch the argument order: label comes before size here, while the showLabel overload
        /// puts the flag last.
        /// </summary>
        public static GalleryMsoElement Create(string idMso, string label, Size size)
        {
            return new GalleryMsoElement(IdAttribute.BuiltIn(idMso), new LabelAttribute(new Property(label)), new SizeAttribute(size));
        }
        private GalleryMsoElement(IdAttribute id, LabelAttribute label, SizeAttribute size) : base("gallery", new IAttribute[] { id, label, size })
        {
        }
        private GalleryMsoElement(IdAttribute id, SizeAttribute size) : base("gallery", new IAttribute[] { id, size })
        {
        }
        private GalleryMsoElement(IdAttribute id, SizeAttribute size, ShowLabelAttribute showLabel) : base("gallery", new IAttribute[] { id, size, showLabel })
        {
        }
    }
}
