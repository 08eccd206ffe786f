/*
 * Flag bits that select debug render overlays and combine with bitwise OR.
 */
namespace Dratanor.Oak.Core.Rendering;

[Flags]
public enum DebugRenderOptions
{
    None          = 0,
    Watermark     = 1 << 0,
    TextContainer = 1 << 1,
    TextBlock     = 1 << 2,
    TextLine      = 1 << 3,
    TextSegment   = 1 << 4,
    /// <summary>
    /// Shorthand that enables all four text flags.
    /// </summary>
    Text          = TextContainer | TextBlock | TextLine | TextSegment
}
