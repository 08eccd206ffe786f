// Stand-in for Microsoft.Office.Interop.PowerPoint.Presentation, from the PowerPoint interop assembly (PowerPoint is the host, not rebuilt):
// only the members the add-in calls.

namespace Microsoft.Office.Interop.PowerPoint
{
    public interface Presentation
    {
        void Close();
        Microsoft.Office.Core.CustomXMLParts CustomXMLParts { get; }
        CustomerData CustomerData { get; }
        Microsoft.Office.Core.MsoLanguageID DefaultLanguageID { get; set; }
        Designs Designs { get; }
        ExtraColors ExtraColors { get; }
        bool Final { get; set; }
        Fonts Fonts { get; }
        string FullName { get; }
        Guides Guides { get; }
        string Name { get; }
        PageSetup PageSetup { get; }
        string Path { get; }
        Microsoft.Office.Core.MsoTriState ReadOnly { get; }
        void Save();
        void SaveCopyAs(string FileName, PpSaveAsFileType FileFormat = PpSaveAsFileType.ppSaveAsDefault, Microsoft.Office.Core.MsoTriState EmbedTrueTypeFonts = Microsoft.Office.Core.MsoTriState.msoTriStateMixed);
        SectionProperties SectionProperties { get; }
        Slides Slides { get; }
        Tags Tags { get; }
        DocumentWindows Windows { get; }
    }
}
