/*
 * Reduces 3-D formatting to a single settable Visible flag.
 */
namespace Dratanor.PowerPoint
{
    public interface IThreeDFormat
    {
        bool Visible { get; set; }
    }
}
