/*
 * Roles of a table dimension; Normal is an alias with the same value as Content.
 */
namespace Dratanor.Oak.Core.Tables;

public enum DimensionType
{
    Content,
    Header,
    Footer,
    Status,
    Progress,
    Category,
    GanttPlotArea,
    Subheader,
    Total,
    SubTotal,
    KPI,
    Current,
    Deviation,
    Map,
    Normal = Content,
}
