namespace Dratanor.Oak.Core.IO;

/// <summary>
/// What the clipboard holds, as far as pasting is concerned.
/// </summary>
public enum ClipboardContent
{
    Other,
    Excel,
    Grunt,
}
