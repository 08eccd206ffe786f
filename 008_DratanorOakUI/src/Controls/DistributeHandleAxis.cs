namespace Dratanor.Oak.UI.Controls
{
    /// <remarks>
    /// Do not change the numerical values: they correspond with the indices of the embedded axis indicators and the listbox item containers.
    /// </remarks>
    public enum DistributeHandleAxis
    {
        /// <summary>
        /// XAxis 0 and YAxis 1 index the axis indicators and list items.
        /// </summary>
        XAxis = 0,
        YAxis = 1
    }
}
