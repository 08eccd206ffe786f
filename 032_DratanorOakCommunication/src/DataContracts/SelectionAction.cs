/*
 * What to do with a selection: SelectOnly is 0 and Deselect is 1.
 */
namespace Dratanor.Oak.Communication.DataContracts
{
    public enum SelectionAction
    {
        SelectOnly,
        Deselect,
    }
}
