namespace Dratanor.Oak.UI.Controls
{
    using System.Windows.Controls;

    /// <summary>
    /// The control that shows one page object on the overlay; its handler builds the gizmos inside
    /// it and receives its mouse input.
    /// </summary>
    public class PageObjectControl : ContentControl
    {
        public enum PageObjectSelectionState
        {
            NotSelected,
            Selected
        }
    }
}
