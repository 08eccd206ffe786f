/*
 * Holds the default placeholder texts for new Gantt labels and cells, and the z-order values
 * assigned to chart parts. Each text property is expression-bodied and returns the same literal on
 * every access. The process and bracket defaults share the text "Label".
 */
namespace Dratanor.Oak.Core.Gantt;

public class GanttConstants
{
    public static string DefaultProcessLabelText => "Label";
    public static string DefaultBracketLabelText => "Label";
    public static string DefaultMilestoneLabelText => "Milestone";
    public static string DefaultDescriptionText => "Description";
    public static string DefaultCellActivityText => "Activity";
    public static string DefaultCellResponsibleText => "Responsible";
    public static string DefaultCellCommentText => "Comment";

    /// <summary>
    /// Border has the highest value and BracketShade the lowest. Bracket and Milestone share 5, and
    /// ProcessAndBar and ProcessLabel share 4, so these values do not order the members of either
    /// pair.
    /// </summary>
    public static class ZOrder
    {
        public const int Border = 10;
        public const int DateAxisLabel = 8;
        public const int DateAxisSeparators = 9;
        public const int Bracket = 5;
        public const int MilestoneLine = 3;
        public const int ProcessAndBar = 4;
        public const int BracketShade = 1;
        public const int ProcessLabel = 4;
        public const int Milestone = 5;
    }
}
