/*
 * Builds the starting data for a new agenda chapter at a given level. Title and responsible get
 * the default label texts when their column flags are set and stay empty otherwise, and the
 * duration text always starts empty.
 */
using Dratanor.Data.Infrastructure;
using Dratanor.Library;
using Dratanor.Oak.Core.DocumentModel;

namespace Dratanor.Oak.Core.Agenda;

public static class AgendaDataFactory
{
    /// <summary>
    /// Flags combine bitwise: for example, Title | Responsible is 0b0011, and All sets all four
    /// bits.
    /// </summary>
    [Flags]
    public enum Columns
    {
        None = 0b0000,
        Title = 0b0001,
        Responsible = 0b0010,
        Duration = 0b0100,
        Description = 0b1000,

        All = Title | Responsible | Duration | Description
    }
    public static AgendaChapterData Create(ChapterLevel chapterLevel, Columns dataColumns)
    {
        Text chapterTitle = dataColumns.HasFlag(Columns.Title) ? 
            Text.FromString(AgendaConstants.DefaultTitleLabelText) : 
            Text.Empty;

        Text responsible = dataColumns.HasFlag(Columns.Responsible) ? 
            Text.FromString(AgendaConstants.DefaultResponsibleLabelText) : 
            Text.Empty;

        Text durationText = Text.Empty;

        return new AgendaChapterData(chapterLevel, chapterTitle, responsible, durationText);
    }
}
