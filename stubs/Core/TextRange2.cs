// Stand-in for Microsoft.Office.Core.TextRange2, from the Office core interop assembly (office.dll, shared by the Office hosts):
// only the members the add-in calls.

namespace Microsoft.Office.Core
{
    public interface TextRange2
    {
        ParameterizedProperty<int, int, TextRange2> Characters { get; }
        Font2 Font { get; }
        TextRange2 get_Characters(int Start = -1, int Length = -1);
        TextRange2 InsertAfter(string NewText = "");
        MsoLanguageID LanguageID { get; set; }
        int Length { get; }
        ParagraphFormat2 ParagraphFormat { get; }
        ParameterizedProperty<int, int, TextRange2> Paragraphs { get; }
        void Select();
        string Text { get; set; }
        TextRange2 this[int Start, int Length = -1] { get; }
    }
}
