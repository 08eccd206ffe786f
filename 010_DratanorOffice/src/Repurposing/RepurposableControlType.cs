namespace Dratanor.Office.Repurposing
{
    /// <summary>
    /// The kind of built-in control a repurposed command sits on, which picks its callback.
    /// </summary>
    public enum RepurposableControlType
    {
        Button,
        ToggleButton,
        CheckBox,
        DisabledDefaultRibbon
    }
}
