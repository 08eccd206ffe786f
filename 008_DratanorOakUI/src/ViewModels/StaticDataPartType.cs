/*
 * Describes the "Text" choice. The shared instance creates text segments that start out holding
 * DEFAULT_TEXT.
 */
using Dratanor.Oak.Core.Modification.Modifiers;

namespace Dratanor.Oak.UI.ViewModels
{
    public sealed class StaticDataPartType : IDataPartType
    {
        public const string DEFAULT_TEXT = "{Your text}";

        /// <summary>
        /// The constructor is public, so instances other than Instance can be created.
        /// </summary>
        public StaticDataPartType()
        {
            Name = "Text";
            IsSeparator = false;
        }

        public bool IsSeparator { get; }

        public string Name { get; }

        public static readonly StaticDataPartType Instance = new();

        public IDataSegment CreateSegment(DataSegmentKey key)
        {
            return new StaticDataSegment(key, DEFAULT_TEXT);
        }
    }
}
