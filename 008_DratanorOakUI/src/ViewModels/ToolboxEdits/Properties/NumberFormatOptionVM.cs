namespace Dratanor.Oak.UI.ViewModels.ToolboxEdits.Properties
{
    /// <summary>
    /// A number format the toolbox offers by name, with its format code.
    /// </summary>
    public sealed class NumberFormatOptionVM
    {
        public NumberFormatOptionVM(string name, string pattern)
        {
            Name = name;
            Pattern = pattern;
        }

        public string Name { get; }

        public string Pattern { get; }
    }
}
