namespace Dratanor.Oak.UI.ViewModels.ToolboxEdits
{
    /// <summary>
    /// The state of a number as a toolbox source reports it for the selected objects.
    /// </summary>
    public interface IToolboxDoubleControlState : IToolboxEditorState<double>
    {
    }
}
