using System;
using Dratanor.Library.Meta;

namespace Dratanor.Dynamic.Activation
{
    /// <summary>
    /// Not inherited, so a subclass never reuses its parent's identifier.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    public class BlueprintAttribute : Attribute
    {
        public BlueprintAttribute(string guid, string displayName)
        {
            if (guid == null)
            {
                throw new ArgumentNullException(nameof(guid));
            }
            if (displayName == null)
            {
                throw new ArgumentNullException(nameof(displayName));
            }
            // Guid.Parse throws FormatException for a malformed identifier, which surfaces when
            // the attribute is read.
            Guid = Guid.Parse(guid);
            DisplayName = displayName;
        }

        public string Category { get; set; } = "Other";
        public string Description { get; set; } = string.Empty;
        public string DisplayName { get; private set; }
        public Guid Guid { get; private set; }
        public AbstractIcons Icon { get; set; }
        public bool IsSystemOwned { get; set; }
    }
}
