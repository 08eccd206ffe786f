/*
 * One chart point, reached through its format object and its interior.
 */
namespace Dratanor.PowerPoint
{
    public interface IPoint
    {
        IChartFormat Format { get; }
        IInterior Interior { get; }
    }
}
