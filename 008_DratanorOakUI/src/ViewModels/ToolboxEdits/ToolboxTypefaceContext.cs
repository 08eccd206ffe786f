namespace Dratanor.Oak.UI.ViewModels.ToolboxEdits
{
    using Dratanor.Oak.Core;
    using Dratanor.Oak.UI.EventArguments;

    /// <summary>
    /// The state of the typeface control: the font family key it shows and whether the selection
    /// shares it.
    /// </summary>
    public sealed class ToolboxTypefaceContext : ToolboxEditorContext<FontFamilyKey>
    {
        public ToolboxTypefaceContext()
            : base(FontFamilyKey.Invalid)
        {
        }

        public void SetStateFromSource(IToolboxEditorState<FontFamilyKey> state) => SetState(state, StateChangedOrigin.Source);
    }
}
