using Dratanor.Library.Meta;

namespace Dratanor.Oak.UI.Design
{
    /// <summary>
    /// Design-time stand-in of a reference chip: its name and icon.
    /// </summary>
    public sealed class ReferenceDVM
    {
        public ReferenceDVM(string name, AbstractIcons icon)
        {
            Name = name;
            Icon = icon;
        }

        public AbstractIcons Icon { get; }

        public bool IsValid => true;

        public string Name { get; }
    }
}
