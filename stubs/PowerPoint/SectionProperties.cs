// Stand-in for Microsoft.Office.Interop.PowerPoint.SectionProperties, from the PowerPoint interop assembly (PowerPoint is the host, not rebuilt):
// only the members the add-in calls.

namespace Microsoft.Office.Interop.PowerPoint
{
    public interface SectionProperties
    {
        int AddBeforeSlide(int SlideIndex, string sectionName);
        int AddSection(int sectionIndex, object sectionName = null);
        int Count { get; }
        void Delete(int sectionIndex, bool deleteSlides);
        int FirstSlide(int sectionIndex);
        void Move(int sectionIndex, int toPos);
        string Name(int sectionIndex);
        void Rename(int sectionIndex, string sectionName);
        string SectionID(int sectionIndex);
        int SlidesCount(int sectionIndex);
    }
}
