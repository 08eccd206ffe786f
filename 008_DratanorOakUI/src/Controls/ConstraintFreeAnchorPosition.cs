namespace Dratanor.Oak.UI.Controls
{
    /// <remarks>
    /// Do not change the numerical values: they correspond with the indices of the embedded constraint visuals and listbox item container indices.
    /// </remarks>
    public enum ConstraintFreeAnchorPosition
    {
        /// <summary>
        /// The values 0 to 3 are indices of the constraint visuals and list items; keep them
        /// contiguous and in this order.
        /// </summary>
        TopLeft = 0,
        TopRight = 1,
        BottomLeft = 2,
        BottomRight = 3
    }
}
