namespace Dratanor.Oak.Core.Elements;

/// <summary>
/// How a page object is drawn on its slide: as the original native shapes, or as one SVG picture.
/// </summary>
public enum PageObjectRenderingStrategy
{
    Original,
    AsSvg
}
