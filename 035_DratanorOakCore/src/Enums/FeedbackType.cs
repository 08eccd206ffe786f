namespace Dratanor.Oak.Core.Enums;

/// <summary>
/// What a feedback request is about; each feedback, bug report and contact support button sends
/// its own.
/// </summary>
public enum FeedbackType
{
    ImproveProduct,
    Smile,
    Frown,
    BugReport,
    ReportBug
}
