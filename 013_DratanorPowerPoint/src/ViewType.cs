/*
 * Lists the kinds of view, each with an explicit number, so reordering the members leaves their
 * values unchanged. ViewUndefined is -2, and the others run from 1 to 12.
 */
namespace Dratanor.PowerPoint
{
    public enum ViewType
    {
        ViewUndefined = -2,
        ViewSlide = 1,
        ViewSlideMaster = 2,
        ViewNotesPage = 3,
        ViewHandoutMaster = 4,
        ViewNotesMaster = 5,
        ViewOutline = 6,
        ViewSlideSorter = 7,
        ViewTitleMaster = 8,
        ViewNormal = 9,
        ViewPrintPreview = 10,
        ViewThumbnails = 11,
        ViewMasterThumbnails = 12
    }
}
