/*
 * Navigation moves: four arrow directions, their Long variants, Tab, Enter, Column and Row.
 */
namespace Dratanor.Oak.UI.Controls.DataGridEditor
{
    public enum NavigationCommand
    {
        Left,
        Up,
        Right,
        Down,
        LeftLong,
        UpLong,
        RightLong,
        DownLong,
        Tab,
        Enter,
        Column,
        Row
    }
}
