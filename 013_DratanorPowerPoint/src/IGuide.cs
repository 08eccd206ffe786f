/*
 * A guide with a fixed orientation and a settable position, which Delete removes.
 */
namespace Dratanor.PowerPoint
{
    public interface IGuide
    {
        GuideOrientation Orientation { get; }
        float Position { get; set; }
        void Delete();
    }
}
