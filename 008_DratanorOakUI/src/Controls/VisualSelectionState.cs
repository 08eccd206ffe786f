namespace Dratanor.Oak.UI.Controls
{
    /// <remarks>
    /// Do not change the numerical values, as they correspond with the visibility states in VisualStates.xaml resource. By changing these values, the VisualSelectionState property in XAML must also be updated.
    /// </remarks>
    public enum VisualSelectionState
    {
        /// <summary>
        /// The values must match the visual states in VisualStates.xaml; SingleSelectionDeep is 3
        /// and comes after MultiSelection.
        /// </summary>
        None = 0,
        SingleSelection = 1,
        MultiSelection = 2,
        SingleSelectionDeep = 3,
    }
}
