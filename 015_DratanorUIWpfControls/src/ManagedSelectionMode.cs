namespace Dratanor.UI.WpfControls
{
    /// <summary>
    /// How many items of a managed list can be selected: one, several by toggling, or a range with
    /// the Shift and Ctrl keys.
    /// </summary>
    public enum ManagedSelectionMode
    {
        Single,
        Multiple,
        Extended
    }
}
