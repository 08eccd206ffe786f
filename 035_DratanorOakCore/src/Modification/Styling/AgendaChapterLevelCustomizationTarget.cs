/*
 * Targets agenda chapters by their ChapterLevel: equality and the hash code depend only on that
 * level, and GetSelector wraps it in an AgendaChapterLevelSelector.
 */
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Selectors;
using Dratanor.Serialization;
using Dratanor.Serialization.Composites;

namespace Dratanor.Oak.Core.Modification.Styling;

public sealed class AgendaChapterLevelCustomizationTarget : IStaticCustomizationTarget, IEquatable<IStaticCustomizationTarget>
{
    // -------------------------------------------------------------------------------------------------------------
    public sealed class Serializer : CompositeSerializer<AgendaChapterLevelCustomizationTarget>
    {
        protected override void Configure()
        {
            SkipConstructor = true;
            // The level is the only member written, under index 0.
            RegisterMember<ChapterLevel>(0, nameof(ChapterLevel));
        }
    }

    public AgendaChapterLevelCustomizationTarget(ChapterLevel chapterLevel)
    {
        ChapterLevel = chapterLevel;
    }

    public ChapterLevel ChapterLevel { get; }

    public bool Equals(AgendaChapterLevelCustomizationTarget other)
    {
        return ChapterLevel == other.ChapterLevel;
    }

    public bool Equals(IStaticCustomizationTarget other)
    {
        return other is AgendaChapterLevelCustomizationTarget t && Equals(t);
    }

    public override bool Equals(object? other)
    {
        return other is AgendaChapterLevelCustomizationTarget t && Equals(t);
    }

    public override int GetHashCode()
    {
        // The hash follows the level, matching Equals, so equal targets produce equal hash codes.
        return ChapterLevel.GetHashCode();
    }

    public ISyntaxNodeSelector GetSelector()
    {
        return new AgendaChapterLevelSelector(ChapterLevel);
    }

    /// <summary>
    /// A level target counts as a subset only of a chapter target that includes both active and
    /// inactive chapters and has no key filter, since the level may hold chapters of any key.
    /// </summary>
    public bool IsSubsetOf(IStaticCustomizationTarget target)
    {
        // The extended property pattern needs both flags set and an empty key list, so
        // AgendaChapterCustomizationTarget.All passes, while Active or Chapter(key) do not.
        return target is AgendaChapterCustomizationTarget { IncludeActive: true, IncludeInactive: true, TargetedKeys.IsEmpty: true };
    }
}
