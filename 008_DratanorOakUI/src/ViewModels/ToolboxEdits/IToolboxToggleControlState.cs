namespace Dratanor.Oak.UI.ViewModels.ToolboxEdits
{
    /// <summary>
    /// The state of an on/off setting as a toolbox source reports it for the selected objects.
    /// </summary>
    public interface IToolboxToggleControlState : IToolboxEditorState<bool>
    {
    }
}
