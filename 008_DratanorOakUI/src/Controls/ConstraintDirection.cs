namespace Dratanor.Oak.UI.Controls
{
    /// <remarks>
    /// Do not change the numerical values: they correspond with the indices of the embedded constraint icons and the listbox item containers.
    /// </remarks>
    public enum ConstraintDirection
    {
        /// <summary>
        /// The numeric values double as indices of the constraint icons and list items, so any
        /// reordering breaks that mapping.
        /// </summary>
        None = 0,
        X = 1,
        Y = 2,
    }
}
