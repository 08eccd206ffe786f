/*
 * Works out which customization target a styling change on an agenda should apply to, and what to
 * do with the "active" chapter flag, from the incoming target and the page object it was made on.
 * GetTargetData may widen, convert or merge the target by reading the page object's agenda result
 * through the result inspector. Every result passes through ToTextTarget, which wraps the target
 * so it reaches text only when text is asked for; GetTextTargetData and the public ToTextTarget
 * are shortcuts that always ask for text. ResolveColorPointer resolves only the first node path
 * the selector matches, through ResolveCandidate, and returns null when nothing matches.
 */
using System.Collections.Immutable;
using Dratanor.Foundation;
using Dratanor.Oak.Core.Agenda;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Modification.Styling;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.Theming;
using Grunt.Chromatics;

namespace Dratanor.Oak.Core.Commands.Agenda;

public static class AgendaChapterTargetingModule
{
    /// <summary>
    /// Unless a branch below returns first, the target is kept and paired with None; a chapter
    /// target that includes only active chapters always ends there.
    /// </summary>
    public static TargetData GetTargetData(IStaticCustomizationTarget target, PageObjectKey pageObjectKey, bool isTextTarget, IResultInspector resultInspector)
    {
        if (target is AgendaChapterCustomizationTarget chapterTarget)
        {
            // Only a target that covers inactive chapters alone, with exactly one key, can be
            // rewritten here.
            if (chapterTarget.IncludeInactive && !chapterTarget.IncludeActive)
            {
                if (chapterTarget.TargetedKeys.Length == 1)
                {
                    AgendaPageObjectResult? result = resultInspector.FindPageObjectResult<AgendaPageObjectResult>(pageObjectKey);

                    if (result is not null)
                    {
                        // On a table of contents the same keys are widened to cover active and
                        // inactive chapters, with no active-flag action.
                        if (result.AgendaObject is AgendaTableOfContentObject)
                        {
                            return new TargetData(ToTextTarget(new AgendaChapterCustomizationTarget(true, true, chapterTarget.TargetedKeys), isTextTarget), AgendaChapterTargetActiveAction.None);
                        }

                        var chapter = result.StructureResult.Chapters.FirstOrDefault(x => x.Key == chapterTarget.TargetedKeys[0]);

                        // The count includes the chapter itself, so 1 means no other chapter
                        // shares its level; with levels 1, 2, 2 and a level-1 chapter targeted,
                        // the target becomes a level-1 target.
                        if (chapter is not null && result.StructureResult.Chapters.Count(x => x.Data.ChapterLevel == chapter.Data.ChapterLevel) == 1)
                        {
                            return new TargetData(ToTextTarget(new AgendaChapterLevelCustomizationTarget(chapter.Data.ChapterLevel), isTextTarget), AgendaChapterTargetActiveAction.None);
                        }

                    }
                }
            }

            // Evaluated only when the rewrite above did not return.
            if (chapterTarget.IncludeActive && chapterTarget.IncludeInactive)
            {
                return new TargetData(ToTextTarget(target, isTextTarget), AgendaChapterTargetActiveAction.Prune);
            }

            if (chapterTarget.IncludeInactive)
            {
                return new TargetData(ToTextTarget(target, isTextTarget), AgendaChapterTargetActiveAction.Set);
            }
        }
        else if (target is CompositeCustomizationTarget compositeTarget)
        {
            // Exactly two chapter targets must be present, and one must exclude active chapters or
            // First throws.
            if (compositeTarget.Targets.OfType<AgendaChapterCustomizationTarget>().Count() == 2)
            {
                var inactiveChapterTarget = compositeTarget.Targets.OfType<AgendaChapterCustomizationTarget>().First(x => !x.IncludeActive);

                // The page object's own chapter key joins the inactive target's keys, and the
                // merged target covers both states.
                return new TargetData(ToTextTarget(new AgendaChapterCustomizationTarget(true, true, inactiveChapterTarget.TargetedKeys.Add(AgendaStructureChapterKey.CreateFrom(pageObjectKey))), isTextTarget), AgendaChapterTargetActiveAction.Prune);
            }
        }
        else if (target is AgendaChapterLevelCustomizationTarget levelTarget)
        {
            AgendaPageObjectResult? result = resultInspector.FindPageObjectResult<AgendaPageObjectResult>(pageObjectKey);

            if (result is not null)
            {
                var activeChapterKey = AgendaStructureChapterKey.CreateFrom(pageObjectKey);

                // Prune applies only when the page object's own chapter sits at the targeted
                // level; otherwise the fallback below returns None.
                if (result.StructureResult.Chapters.FirstOrDefault(x => x.Key == activeChapterKey && x.Data.ChapterLevel == levelTarget.ChapterLevel) is not null)
                {
                    return new TargetData(ToTextTarget(target, isTextTarget), AgendaChapterTargetActiveAction.Prune);
                }
            }
        }

        return new TargetData(ToTextTarget(target, isTextTarget), AgendaChapterTargetActiveAction.None);
    }

    public static TargetData GetTextTargetData(IStaticCustomizationTarget target, PageObjectKey pageObjectKey, IResultInspector resultInspector)
        => GetTargetData(target, pageObjectKey, true, resultInspector);

    /// <summary>
    /// Resolves the <see cref="IColorPointer"/> for a color property at the specified node path, by generating a property container,
    /// walking the hierarchy from the location and performing a closest match at any property definition.
    /// </summary>
    /// <typeparam name="TProperty">The <see cref="ISyntaxProperty{T}"/> type of the property.</typeparam>
    /// <param name="package">The syntax package result to perform resolution on.</param>
    /// <param name="selector">The node selector to resolve.</param>
    /// <returns>The color pointer.</returns>
    public static IColorPointer? ResolveColorPointer<TProperty>(ISyntaxPackageResult package, ISyntaxNodeSelector selector)
        where TProperty : ISyntaxProperty<Color>
        => package.FindBySelector(selector)
            .Select(nodePath => ResolveCandidate<TProperty>(package, nodePath))
            .FirstOrDefault()
            .PipeIfNotNull(x => x.PropertyValue.ExtractColorPointer(x.ResolvedValue, package.AmbientContext));

    /// <summary>
    /// Always wraps, unlike the private overload.
    /// </summary>
    public static IStaticCustomizationTarget ToTextTarget(IStaticCustomizationTarget target)
        => ToTextTarget(target, true);

    private static Candidate ResolveCandidate<TProperty>(ISyntaxPackageResult result, ISyntaxNodePath path)
        where TProperty : ISyntaxProperty<Color>
    {
        var container = result.ResolveContainer<Color, TProperty>(path);
        // PropertyOrigin.Everything lets the value come from any property origin, not one layer.
        var value = result.ResolveProperty<Color, TProperty>(path, PropertyOrigin.Everything);

        // Arguments bind by position: the container fills ResolvedValue and the property value
        // fills PropertyValue.
        return new Candidate(container, value);
    }

    private static IStaticCustomizationTarget ToTextTarget(IStaticCustomizationTarget target, bool textTarget)
    {
        // Without the text flag the target passes through untouched.
        if (!textTarget)
        {
            return target;
        }

        // The non-graphics target and the given target are combined in one composition, and that
        // composition is scoped to the text within it.
        return TextWithinCustomizationTarget.Create(AllCompositionCustomizationTarget.Create([NonGraphicsCustomizationTarget.Create(), target]));
    }

    private sealed record Candidate(ITraceableValue<Color> ResolvedValue, ISyntaxPropertyValueBase<Color> PropertyValue);

    /// <summary>
    /// ActiveAction tells the caller whether to leave, set or prune the active chapter state
    /// alongside applying Target.
    /// </summary>
    public sealed record TargetData(IStaticCustomizationTarget Target, AgendaChapterTargetActiveAction ActiveAction);
}
