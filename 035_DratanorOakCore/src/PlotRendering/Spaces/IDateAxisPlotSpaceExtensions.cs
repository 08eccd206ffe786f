/*
 * Reports the legacy tick-mark flag when a space's date axis is a DateCategoryAxis, and false for
 * any other axis.
 */
namespace Dratanor.Oak.Core.PlotRendering.Spaces
{
    public static class IDateAxisPlotSpaceExtensions
    {

        public static bool IsLegacyTickMarks(this IDateAxisPlotSpace space)
        {
            if(space.DateAxis is DateCategoryAxis dateCategoryAxis)
            {
                return dateCategoryAxis.LegacyTickmarks;
            }
            return false;
        }
    }
}
