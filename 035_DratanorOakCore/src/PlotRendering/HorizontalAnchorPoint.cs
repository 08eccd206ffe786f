/*
 * Left, Center and Right anchors, numbered 0 to 2.
 */
namespace Dratanor.Oak.Core.PlotRendering;

public enum HorizontalAnchorPoint
{
	Left = 0,
	Center = 1,
	Right = 2
}
