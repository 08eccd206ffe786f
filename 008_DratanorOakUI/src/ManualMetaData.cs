using Dratanor.Library.Meta;

namespace Dratanor.Oak.UI
{
    /// <summary>
    /// Interface name and icon given directly by the item that is shown.
    /// </summary>
    public sealed class ManualMetaData : IUIMetaData
    {
        public ManualMetaData(string name, AbstractIcons icon)
        {
            Name = name;
            Icon = icon;
        }

        public AbstractIcons Icon { get; }

        public string Name { get; }
    }
}
