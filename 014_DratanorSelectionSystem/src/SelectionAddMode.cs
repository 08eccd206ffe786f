/*
 * Add behaviours that SelectionManager uses for Select, SelectOnly and single-node SelectToggle.
 */
namespace Dratanor.SelectionSystem
{
    public enum SelectionAddMode
    {
        Select,
        SelectAndRemoveOthers,
        Toggle
    }
}
