/*
 * Describes the "Data (default)" choice, whose segments carry only their key and no settings. The
 * shared Instance is what the selector lists and maps back to.
 */
using Dratanor.Oak.Core.Modification.Modifiers;

namespace Dratanor.Oak.UI.ViewModels
{
    public sealed class InheritDataPartType : IDataPartType
    {
        public InheritDataPartType()
        {
            Name = "Data (default)";
            IsSeparator = false;
        }

        public bool IsSeparator { get; }

        public string Name { get; }

        public static readonly InheritDataPartType Instance = new();

        public IDataSegment CreateSegment(DataSegmentKey key)
        {
            return new InheritDatSegment(key);
        }
    }
}
