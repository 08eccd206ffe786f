/*
 * Index-based section API: count, add before a slide or at a section index, delete with or without
 * its slides, move and rename. It also reads each section's name, id, first slide and slide count.
 */
namespace Dratanor.PowerPoint.Augmentation
{
    public interface ISectionPropertyCollection
    {
        int Count { get; }
        int AddBeforeSlide(int slideIndex, string sectionName);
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
