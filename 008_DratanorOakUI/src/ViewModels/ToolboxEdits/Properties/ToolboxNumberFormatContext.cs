namespace Dratanor.Oak.UI.ViewModels.ToolboxEdits.Properties
{
    using Dratanor.Oak.Core.SyntaxStructure;

    /// <summary>
    /// The number format the toolbox's format buttons and preset list share. A format the user
    /// picks puts the context in the Changed state until the source reports the document's format.
    /// </summary>
    public sealed class ToolboxNumberFormatContext : ToolboxEditorContext<INumberFormatValue>
    {
        public ToolboxNumberFormatContext()
            : base(null, ToolboxControlState.Changed)
        {
        }
    }
}
