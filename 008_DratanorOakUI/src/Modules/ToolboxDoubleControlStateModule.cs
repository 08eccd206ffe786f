namespace Dratanor.Oak.UI.Modules
{
    /// <summary>
    /// Empty static class with no members.
    /// </summary>
    public static class ToolboxDoubleControlStateModule
    {
    }
}
