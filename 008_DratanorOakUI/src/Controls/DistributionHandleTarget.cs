namespace Dratanor.Oak.UI.Controls
{
    /// <remarks>
    /// Do not change the numeric values: they correspond with the indices of the embedded icon geometries used to generate the icon brushes, and the listbox item containers
    /// </remarks>
    public enum DistributionHandleTarget
    {
        /// <summary>
        /// Item 0 and Lane 1 index the icon geometries and list items.
        /// </summary>
        Item = 0,
        Lane = 1
    }
}
