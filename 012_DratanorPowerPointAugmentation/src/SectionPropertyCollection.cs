/*
 * Wraps the core section properties behind zero-based indexing. Each method adds one to every
 * section or slide position before forwarding the call, while return values are passed back
 * exactly as the core gives them. A core object is required at construction, and all state stays
 * in the core, so the wrapper only translates positions.
 */
using System;


namespace Dratanor.PowerPoint.Augmentation
{
    internal sealed class SectionPropertyCollection : ISectionPropertyCollection
    {
        private readonly Dratanor.PowerPoint.ISectionPropertyCollection _sectionProperties;

        internal SectionPropertyCollection(Dratanor.PowerPoint.ISectionPropertyCollection sectionProperties)
        {
            _sectionProperties = sectionProperties ?? throw new ArgumentNullException(nameof(sectionProperties));
        }

        public int Count => _sectionProperties.Count;

        public int AddBeforeSlide(int slideIndex, string sectionName)
        {
            // Slide 0 becomes core slide 1. The returned int is not shifted back.
            return _sectionProperties.AddBeforeSlide(slideIndex + 1, sectionName);
        }

        public int AddSection(int sectionIndex, object sectionName)
        {
            // The name is forwarded as an object without conversion.
            return _sectionProperties.AddSection(sectionIndex + 1, sectionName);
        }

        public void Delete(int sectionIndex, bool deleteSlides)
        {
            _sectionProperties.Delete(sectionIndex + 1, deleteSlides);
        }

        public int FirstSlide(int sectionIndex)
        {
            // Only the section index is shifted. The slide number comes back from the core
            // unchanged, so it is not adjusted to zero-based.
            return _sectionProperties.FirstSlide(sectionIndex + 1);
        }

        public void Move(int sectionIndex, int toPos)
        {
            // Both positions are shifted: Move(0, 2) asks the core to move section 1 to position
            // 3.
            _sectionProperties.Move(sectionIndex + 1, toPos + 1);
        }

        public string Name(int sectionIndex)
        {
            return _sectionProperties.Name(sectionIndex + 1);
        }

        public void Rename(int sectionIndex, string name)
        {
            _sectionProperties.Rename(sectionIndex + 1, name);
        }

        public string SectionID(int sectionIndex)
        {
            return _sectionProperties.SectionID(sectionIndex + 1);
        }

        public int SlidesCount(int sectionIndex)
        {
            return _sectionProperties.SlidesCount(sectionIndex + 1);
        }
    }
}
