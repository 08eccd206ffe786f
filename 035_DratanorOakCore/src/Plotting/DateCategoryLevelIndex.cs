/*
 * Level indices run from the finest, day at 0, to year at 2.
 */
namespace Dratanor.Oak.Core.Plotting
{
    public static class DateCategoryLevelIndex
    {
        public const int Day = 0;
        public const int Month = 1;
        public const int Year = 2;
    }
}
