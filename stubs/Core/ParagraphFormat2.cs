// Stand-in for Microsoft.Office.Core.ParagraphFormat2, from the Office core interop assembly (office.dll, shared by the Office hosts):
// only the members the add-in calls.

namespace Microsoft.Office.Core
{
    public interface ParagraphFormat2
    {
        MsoParagraphAlignment Alignment { get; set; }
        MsoBaselineAlignment BaselineAlignment { get; set; }
        BulletFormat2 Bullet { get; }
        float FirstLineIndent { get; set; }
        int IndentLevel { get; set; }
        float LeftIndent { get; set; }
        MsoTriState LineRuleAfter { get; set; }
        MsoTriState LineRuleBefore { get; set; }
        MsoTriState LineRuleWithin { get; set; }
        float SpaceAfter { get; set; }
        float SpaceBefore { get; set; }
        float SpaceWithin { get; set; }
        TabStops2 TabStops { get; }
    }
}
