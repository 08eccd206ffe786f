/*
 * Declares one duplication method for each key kind: Gantt bar, bracket, milestone, process and
 * value axis. Each takes a customization and a source key and target key of the same kind, and
 * returns the customization to use for the target. All five methods carry the same trimming
 * annotation on their value type.
 */
using System.Diagnostics.CodeAnalysis;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.DocumentModel.Keys;
using Dratanor.Oak.Core.Gantt;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Modification.Styling;

namespace Dratanor.Oak.Core.Duplication;

/// <summary>
/// Copies the static customizations of a Gantt item or value axis onto its duplicate; null when
/// the customization does not target the source.
/// </summary>
public interface ICustomizationDuplication
{
    /// <summary>
    /// DynamicallyAccessedMembers tells the trimmer to keep TValue's public constructors and its
    /// public and non-public fields and properties. An implementation may then create or inspect
    /// the value by reflection in a trimmed build. Implementations must repeat the same annotation,
    /// or trim analysis warns about the mismatch.
    /// </summary>
    StaticCustomization<TValue>? DuplicateGanttBar<[DynamicallyAccessedMembers(DynamicallyAccessedMemberTypes.PublicConstructors | DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields | DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties)] TValue>(StaticCustomization<TValue> customization, GanttBarKey source, GanttBarKey target);

    StaticCustomization<TValue>? DuplicateGanttBracket<[DynamicallyAccessedMembers(DynamicallyAccessedMemberTypes.PublicConstructors | DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields | DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties)] TValue>(StaticCustomization<TValue> customization, GanttBracketKey source, GanttBracketKey target);

    StaticCustomization<TValue>? DuplicateGanttMilestone<[DynamicallyAccessedMembers(DynamicallyAccessedMemberTypes.PublicConstructors | DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields | DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties)] TValue>(StaticCustomization<TValue> customization, GanttMilestoneKey source, GanttMilestoneKey target);

    StaticCustomization<TValue>? DuplicateGanttProcess<[DynamicallyAccessedMembers(DynamicallyAccessedMemberTypes.PublicConstructors | DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields | DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties)] TValue>(StaticCustomization<TValue> customization, GanttProcessKey source, GanttProcessKey target);

    /// <summary>
    /// Like the Gantt methods, this takes source and target keys of the same kind, here value axis
    /// keys.
    /// </summary>
    StaticCustomization<TValue>? DuplicateValueAxis<[DynamicallyAccessedMembers(DynamicallyAccessedMemberTypes.PublicConstructors | DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields | DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties)] TValue>(StaticCustomization<TValue> customization, ValueAxisKey source, ValueAxisKey target);
}
