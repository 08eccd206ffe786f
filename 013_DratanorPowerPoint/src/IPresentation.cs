/*
 * Presents a whole presentation as an ISlideParent. It gives read-only access to its slides,
 * sections, designs, fonts, guides, tags, windows, page setup, custom XML parts and file identity
 * (Name, FullName, Path). ReadOnly and Final can be read but not set. Actions are Save,
 * SaveCopyAs, SavePdfCopyAs, Close and SetLanguage, and DefaultLanguageID can also be set
 * directly.
 */
using Dratanor.Office;

namespace Dratanor.PowerPoint
{
    public interface IPresentation : ISlideParent
    {
        IApplication Application { get; }
        ICustomerData CustomerData { get; }
        ICustomXmlPartCollection CustomXmlParts { get; }
        LanguageID DefaultLanguageID { get; set; }
        IDesignCollection Designs { get; }
        IExtraColors ExtraColors { get; }
        bool Final { get; }
        IFontCollection Fonts { get; }
        string FullName { get; }
        IGuideCollection Guides { get; }
        string Name { get; }
        IPageSetup PageSetup { get; }
        string Path { get; }
        bool ReadOnly { get; }
        ISectionPropertyCollection SectionProperties { get; }
        ISlideCollection Slides { get; }
        ITagCollection Tags { get; }
        IDocumentWindowCollection Windows { get; }
        void Close();
        void SaveCopyAs(string name);
        void SavePdfCopyAs(string name);
        void Save();
        void SetLanguage(LanguageID language);
    }
}
