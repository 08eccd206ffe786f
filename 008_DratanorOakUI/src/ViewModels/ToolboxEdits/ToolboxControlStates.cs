namespace Dratanor.Oak.UI.ViewModels.ToolboxEdits
{
    using Dratanor.Oak.Core.Theming;

    /// <summary>
    /// A value as a toolbox source reports it, with whether the selected objects share it.
    /// </summary>
    public record ToolboxEditorState<T>(ToolboxControlState State, T Value) : IToolboxEditorState<T>;

    public sealed record ToolboxColorControlState(ToolboxControlState State, IColorPointer Value)
        : ToolboxEditorState<IColorPointer>(State, Value), IToolboxColorControlState;

    public sealed record ToolboxDoubleControlState(ToolboxControlState State, double Value)
        : ToolboxEditorState<double>(State, Value), IToolboxDoubleControlState;

    public sealed record ToolboxToggleControlState(ToolboxControlState State, bool Value)
        : ToolboxEditorState<bool>(State, Value), IToolboxToggleControlState;
}
