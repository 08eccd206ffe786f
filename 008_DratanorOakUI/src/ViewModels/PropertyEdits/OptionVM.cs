namespace Dratanor.Oak.UI.ViewModels.PropertyEdits
{
    /// <summary>
    /// Creates options for the select editors.
    /// </summary>
    public static class OptionVM
    {
        public static OptionVM<TOption> Create<TOption>(TOption value, string name) => new(value, name);
    }

    /// <summary>
    /// One choice of a select editor: a value and the name it is shown under.
    /// </summary>
    public sealed class OptionVM<TOption>
    {
        public OptionVM(TOption value, string name)
        {
            Value = value;
            Name = name;
        }

        public string Name { get; }

        public TOption Value { get; }

        public override string ToString() => Name;
    }
}
