namespace Dratanor.Oak.UI.ViewModels.ToolboxEdits
{
    /// <summary>
    /// The state of a colour as a toolbox source reports it for the selected objects.
    /// </summary>
    public interface IToolboxColorControlState : IToolboxEditorState<Dratanor.Oak.Core.Theming.IColorPointer>
    {
    }
}
