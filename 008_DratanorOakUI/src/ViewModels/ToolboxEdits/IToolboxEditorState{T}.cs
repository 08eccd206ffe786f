namespace Dratanor.Oak.UI.ViewModels.ToolboxEdits
{
    /// <summary>
    /// What a toolbox source reports about the selected objects: a value and whether it is the
    /// same for all of them (normal), differs (mixed), is overridden or cannot be shown (invalid).
    /// </summary>
    public interface IToolboxEditorState<out T>
    {
        ToolboxControlState State { get; }

        T Value { get; }
    }
}
