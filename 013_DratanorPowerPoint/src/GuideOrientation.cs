/*
 * Names horizontal and vertical guide orientations, numbered 1 and 2.
 */
namespace Dratanor.PowerPoint {
    public enum GuideOrientation {
        HorizontalGuide = 1,
        VerticalGuide = 2
    }
}
