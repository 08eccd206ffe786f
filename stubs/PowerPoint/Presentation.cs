// Stand-in for Microsoft.Office.Interop.PowerPoint.Presentation, from the PowerPoint interop assembly (PowerPoint is the host, not rebuilt):
// only the members the add-in calls.

using Microsoft.Office.Core;

namespace Microsoft.Office.Interop.PowerPoint
{
    public interface Presentation
    {
        void Close();
        CustomerData CustomerData { get; }
        CustomXMLParts CustomXMLParts { get; }
        MsoLanguageID DefaultLanguageID { get; set; }
        Designs Designs { get; }
        ExtraColors ExtraColors { get; }
        bool Final { get; set; }
        Fonts Fonts { get; }
        string FullName { get; }
        Guides Guides { get; }
        string Name { get; }
        PageSetup PageSetup { get; }
        string Path { get; }
        MsoTriState ReadOnly { get; }
        void Save();
        void SaveCopyAs(string FileName, PpSaveAsFileType FileFormat = PpSaveAsFileType.ppSaveAsDefault, MsoTriState EmbedTrueTypeFonts = MsoTriState.msoTriStateMixed);
        SectionProperties SectionProperties { get; }
        Slides Slides { get; }
        Tags Tags { get; }
        DocumentWindows Windows { get; }
    }
}
