/*
 * Works on a presentation's sections, each addressed by an int section index. Sections can be
 * added before a slide or at a section index, moved, renamed, deleted with or without their
 * slides, and queried for their first slide, slide count, name and ID. AddSection takes its name
 * as object, while the other methods take string names.
 */
namespace Dratanor.PowerPoint
{
    public interface ISectionPropertyCollection
    {
        int Count { get; }
        int AddBeforeSlide(int SlideIndex, string sectionName);
        int AddSection(int sectionIndex, object sectionName);
        void Delete(int sectionIndex, bool deleteSlides);
        int FirstSlide(int sectionIndex);
        void Move(int sectionIndex, int toPos);
        string Name(int sectionIndex);
        void Rename(int sectionIndex, string name);
        string SectionID(int sectionIndex);
        int SlidesCount(int sectionIndex);
    }
}
