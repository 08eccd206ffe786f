using Dratanor.Input;

namespace Dratanor.Oak.UI.DTO
{
    /// <summary>
    /// The content of a tooltip: its text and the hotkey that runs the same command.
    /// </summary>
    public sealed class ToolTipItem
    {
        public ToolTipItem(string toolTipText, Hotkey toolTipHotkey)
        {
            ToolTipText   = toolTipText;
            ToolTipHotkey = toolTipHotkey;
        }

        public Hotkey ToolTipHotkey { get; }

        public string ToolTipText { get; }
    }
}
