namespace Dratanor.Oak.Core.IO;

public interface IClipboardConfiguration
{
    /// <summary>
    /// Whether Excel data on the clipboard may be pasted as a chart.
    /// </summary>
    bool Charts { get; }
}
