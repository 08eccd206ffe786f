namespace Dratanor.Oak.Core.Migration;

/// <summary>
/// A behaviour change that a page object opts into once it is upgraded. The values are stored with
/// the object: never reorder or reuse them.
/// </summary>
public enum ObjectVersionFlag
{
    RenderSvg = 0,
    ValueAxisNumberFormatFromData = 1,
    CategoryNetPercentageCalculation = 2,
    MekkoWidthFromSum = 3,
    SmartLevelAuxiliaryPlacement = 4,
    ArrangeMapBasedCagrPosition = 5,
    PeakValueBasedAuxiliaryOrdering = 6,
    LocalizedWeeks = 7,
    SupportEnforceAllowOverflow = 8,
    WaterfallFlexMigration = 9,
    ReverseSeriesOrder = 10,
    VisibilityFromData = 11,
    StackedSupportsDateAxis = 12,
    PrioritizeTextAlignmentOverMargin = 13,
    ShorterBulletSpacing = 14,
    AddParagraphSpacing = 15,
    TextAlignmentFromData = 16,
    SortFixedHeadersFooters = 17,
    ImprovedGanttBracketShadeZOrder = 18,
}
